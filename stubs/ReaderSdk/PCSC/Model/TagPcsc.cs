// Stand-in for the NFC reader SDK's TagPcsc: a tag on a PC/SC reader.
using NdefLibrary.Ndef;
using TALNOLIO_SDK_Common.Model;

namespace TALNOLIO_SDK_PCSC.Model
{
    public class TagPcsc : Tag
    {
        public NdefMessage NdefMessage { get; set; }

        /// <summary>
        /// Raw data written as they are, for a tag that holds no NDEF message.
        /// </summary>
        public byte[] NonNDEFDataPayload { get; set; }

        internal override byte[] PreparedData()
        {
            return NdefMessage != null ? NdefMessage.ToByteArray() : NonNDEFDataPayload;
        }
    }
}
