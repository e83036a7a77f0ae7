// Stand-in for the NDEF library's NdefTextRecord (namespace NdefLibrary.Ndef), which the package
// registry does not serve. Encoded after the NFC Forum text record type definition.
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Well-known record of type "T": a status byte (bit 7 clear for UTF-8, bits 0 to 5 the length
    /// of the language code), the language code, then the text in UTF-8.
    /// </summary>
    public class NdefTextRecord : NdefRecord
    {
        private const string LanguageCode = "en";

        public NdefTextRecord() : base(TypeNameFormatType.NfcRtd, new[] { (byte)'T' })
        {
            Text = "";
        }

        public string Text
        {
            get
            {
                byte[] payload = Payload;
                int languageLength = payload[0] & 0x3F;
                return Encoding.UTF8.GetString(payload, 1 + languageLength, payload.Length - 1 - languageLength);
            }
            set
            {
                byte[] language = Encoding.ASCII.GetBytes(LanguageCode);
                byte[] text = Encoding.UTF8.GetBytes(value ?? "");
                byte[] payload = new byte[1 + language.Length + text.Length];
                payload[0] = (byte)language.Length;
                language.CopyTo(payload, 1);
                text.CopyTo(payload, 1 + language.Length);
                Payload = payload;
            }
        }
    }
}
