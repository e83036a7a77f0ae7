// Stand-in for the NFC reader SDK's TagUfr: a tag on a uFR reader.
using System.Collections.Generic;
using NdefLibrary.Ndef;
using TALNOLIO_SDK_Common.Model;

namespace TALNOLIO_SDK_UFR.Model
{
    public class TagUfr : Tag
    {
        public List<NdefRecord> NdefRecords { get; set; }

        /// <summary>
        /// The records are written as one NDEF message.
        /// </summary>
        internal override byte[] PreparedData()
        {
            return NdefRecords != null ? new NdefMessage(NdefRecords).ToByteArray() : null;
        }
    }
}
