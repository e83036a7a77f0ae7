/*
 * Holds plain text for an NDEF text record. Every constructor sets AltLabel to an empty string.
 * Size is measured by serializing a real text record, and the title prefers the label when one is
 * set.
 */
using NdefLibrary.Ndef;
using de.talnolio.Services;

namespace de.talnolio.Model
{
    public class TextTag : BaseTag
    {
        public TextTag()
        {
            this.tagType = BaseTag.TagType.TEXT;
            this.AltLabel = "";
        }

        public TextTag(string content)
        {
            this.content = content;
            this.AltLabel = "";
            this.tagType = BaseTag.TagType.TEXT;
        }

        public TextTag(string content,string altLabel)
        {
            this.content = content;
            this.AltLabel = altLabel;
            this.tagType = BaseTag.TagType.TEXT;
        }
        public string content { get; set; }

        public override int ContentByteSizeNDEF()
        {
            int totalSize = 0;
            // Null content counts as 0 bytes, and no record is built.
            if (this.content !=  null )
            {
                NdefMessage message = new NdefMessage();
                NdefTextRecord record = new NdefTextRecord();
                record.Text =this.content;
                message.Add(record);
                totalSize = message.ToByteArray().Length;
            }

            return totalSize;

        }

        public override string GetTitle()
        {
            if(AltLabel != null && AltLabel != "")
            {
                return AltLabel + " / " + content.Truncate(21);

            }
            // "..." is appended even when content is shorter than 42 characters.
            return content.Truncate(42) + "...";

        }
    }
}
