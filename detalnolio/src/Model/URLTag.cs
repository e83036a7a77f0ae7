/*
 * Holds one URL for an NDEF URI record. Its size is measured by serializing a single
 * NdefUriRecord. Its title is the URL, prefixed by AltLabel when that is set.
 */
using NdefLibrary.Ndef;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace de.talnolio.Model
{
    public class URLTag : BaseTag
    {

        public URLTag()
        {
            this.tagType = BaseTag.TagType.URL;
        }

        public URLTag(string url)
        {
            this.url = url;
            this.tagType = BaseTag.TagType.URL;
        }

        /// <summary>
        /// [Required] matters only where DataAnnotations validation is run; ContentByteSizeNDEF
        /// itself returns 0 for a null url.
        /// </summary>
        [Required]
        public string url { get; set; }

        public override int ContentByteSizeNDEF()
        {
            int totalSize = 0;
            if (url != null)
            {
                NdefMessage message = new NdefMessage();
                NdefUriRecord record = new NdefUriRecord();
                record.Uri = url;
                message.Add(record);
                totalSize = message.ToByteArray().Length;
            }

            return totalSize;
        }

        public override string GetTitle()
        {
            if(AltLabel != null && AltLabel != "")
            {
                return AltLabel + " / " + this.url;

            }

            
            return this.url;
        }
    }
}
