/*
 * Groups a project's name, version and tag lists by kind. The constructor stamps created with the
 * local time. The lists stay null until they are assigned.
 */
using de.talnolio.VCardSDK;
using System;
using System.Collections.Generic;

namespace de.talnolio.Model
{
    public class NFCProject
    {
        public NFCProject()
        {
            this.@created = DateTime.Now;
        }

        public string name { get; set; }
        public int version { get; set; }
        public DateTime created { get; set; }

        public List<URLTag> urlTags { get; set; }
        public List<TextTag> textTags { get; set; }
        public List<MimeTypeTag> mimeTypeTags { get; set; }
        public List<VCardTag> vcardTags { get; set; }
        public List<BinaryTag> binaryTags { get; set; }
        public List<MultiNdefTag> multiTags { get; set; }
        public List<DNATag> dnaTags { get; set; }
    }
}
