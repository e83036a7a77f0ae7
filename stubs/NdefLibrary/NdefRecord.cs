// Stand-in for the NDEF library's NdefRecord (namespace NdefLibrary.Ndef), which the package
// registry does not serve. Records are encoded after the NFC Forum NDEF format.
using System.IO;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// One NDEF record: type name format, type and payload.
    /// </summary>
    public class NdefRecord
    {
        /// <summary>
        /// The type name format (TNF), the three lowest bits of the record header.
        /// </summary>
        public enum TypeNameFormatType : byte
        {
            Empty = 0x00,
            NfcRtd = 0x01,
            Mime = 0x02,
            Uri = 0x03,
            ExternalRtd = 0x04,
            Unknown = 0x05,
            Unchanged = 0x06
        }

        private const byte FlagMb = 0x80;
        private const byte FlagMe = 0x40;
        private const byte FlagSr = 0x10;

        public TypeNameFormatType TypeNameFormat { get; set; }
        public byte[] Type { get; set; }
        public virtual byte[] Payload { get; set; }

        public NdefRecord()
        {
        }

        protected NdefRecord(TypeNameFormatType typeNameFormat, byte[] type)
        {
            TypeNameFormat = typeNameFormat;
            Type = type;
        }

        /// <summary>
        /// Writes the header (MB, ME, SR and the TNF; no ID, so IL stays clear), the type length, the payload length
        /// (one byte for payloads under 256 bytes, else four), the type and the payload.
        /// </summary>
        internal void WriteTo(Stream stream, bool messageBegin, bool messageEnd)
        {
            byte[] type = Type ?? new byte[0];
            byte[] payload = Payload ?? new byte[0];
            bool shortRecord = payload.Length < 256;

            byte header = (byte)((byte)TypeNameFormat & 0x07);
            if (messageBegin) header |= FlagMb;
            if (messageEnd) header |= FlagMe;
            if (shortRecord) header |= FlagSr;

            stream.WriteByte(header);
            stream.WriteByte((byte)type.Length);
            if (shortRecord)
            {
                stream.WriteByte((byte)payload.Length);
            }
            else
            {
                stream.WriteByte((byte)(payload.Length >> 24));
                stream.WriteByte((byte)(payload.Length >> 16));
                stream.WriteByte((byte)(payload.Length >> 8));
                stream.WriteByte((byte)payload.Length);
            }
            stream.Write(type, 0, type.Length);
            stream.Write(payload, 0, payload.Length);
        }
    }
}
