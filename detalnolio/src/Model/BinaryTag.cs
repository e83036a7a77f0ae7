/*
 * A generic tag that keeps its payload as a string plus an optional label. The base class turns
 * the size reported here into TLV space and suitable tag kinds, and shows the label as the title.
 */
using System.Linq;
using System.Xml.Serialization;

namespace de.talnolio.Model
{
    public class BinaryTag : BaseTag
    {
        public string content { get; set; }

        //optional label to describe the tag better
        public string label { get; set; }

        public BinaryTag()
        {
            this.tagType = TagType.GENERIC;
        }

        public BinaryTag(string content)
        {
            this.content = content;
            this.tagType = TagType.GENERIC;
        }


        public override int ContentByteSizeNDEF()
        {
            int result = 0;
            if (this.content != null)
            {
                // Counts characters through a LINQ char array, so "AB" gives 2. Null content gives
                // 0.
                result = content.ToArray().Length;
            }
            return result;
        }

        public override string GetTitle()
        {
            return label;
        }
    }
}
