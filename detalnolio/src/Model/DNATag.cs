using System.ComponentModel.DataAnnotations;
using NdefLibrary.Ndef;

namespace de.talnolio.Model
{
    /// <summary>
    /// Tag whose NDEF content is a single URI record built from url; the key strings play no part
    /// in its size.
    /// </summary>
    public class DNATag : BaseTag
    {
        /// <summary>
        /// The master key a new tag comes with. A blank current master key stands for it.
        /// </summary>
        public const string FACTORY_MASTER_KEY = "00000000000000000000000000000000";

        public DNATag()
        {
            tagType = TagType.DNA;
        }

        public DNATag(string url, string currentMasterKey, string newMasterKey, string sdmMetaKey, string sdmFileKey)
        {
            this.url = url;
            this.currentMasterKey = currentMasterKey;
            this.newMasterKey = newMasterKey;
            this.sdmMetaKey = sdmMetaKey;
            this.sdmFileKey = sdmFileKey;
            tagType = TagType.DNA;
        }

        [Required]
        public string? url { get; set; }
        public string? currentMasterKey { get; set; }
        public string? newMasterKey { get; set; }
        public string? sdmMetaKey { get; set; }
        public string? sdmFileKey { get; set; }

        /// <summary>
        /// Returns the byte size of the NDEF message holding the URL, or 0 if no URL is set.
        /// </summary>
        /// <returns></returns>
        public override int ContentByteSizeNDEF()
        {
            int contentByteSizeNDEF = 0;

            // An empty url is not treated as missing here.
            if (this.url is not null)
            {
                // create empty message
                NdefMessage message = new NdefMessage();

                // add URI record
                NdefUriRecord uriRecord = new NdefUriRecord();
                // The size counts the whole serialized message, headers included, not just the URL
                // text.
                uriRecord.Uri = this.url;
                message.Add(uriRecord);

                // determine size of message
                contentByteSizeNDEF = message.ToByteArray().Length;
            }

            return contentByteSizeNDEF;
        }

        /// <summary>
        /// AltLabel is used only when non-empty; otherwise url is returned, which may be null.
        /// </summary>
        public override string GetTitle()
        {
            // 3.0.0-212: display alternative label if available
            if (this.AltLabel != null && this.AltLabel != "")
            {
                return this.AltLabel;
            }

            return url;
        }
    }
}
