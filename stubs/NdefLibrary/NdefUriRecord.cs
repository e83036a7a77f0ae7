// Stand-in for the NDEF library's NdefUriRecord (namespace NdefLibrary.Ndef), which the package
// registry does not serve. Encoded after the NFC Forum URI record type definition.
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Well-known record of type "U": one byte that abbreviates the URI's start, then the rest of
    /// the URI in UTF-8.
    /// </summary>
    public class NdefUriRecord : NdefRecord
    {
        /// <summary>
        /// The abbreviations of the URI identifier code, indexed by that code.
        /// </summary>
        private static readonly string[] UriPrefixes =
        {
            "", "http://www.", "https://www.", "http://", "https://", "tel:", "mailto:",
            "ftp://anonymous:anonymous@", "ftp://ftp.", "ftps://", "sftp://", "smb://", "nfs://",
            "ftp://", "dav://", "news:", "telnet://", "imap:", "rtsp://", "urn:", "pop:", "sip:",
            "sips:", "tftp:", "btspp://", "btl2cap://", "btgoep://", "tcpobex://", "irdaobex://",
            "file://", "urn:epc:id:", "urn:epc:tag:", "urn:epc:pat:", "urn:epc:raw:", "urn:epc:",
            "urn:nfc:"
        };

        public NdefUriRecord() : base(TypeNameFormatType.NfcRtd, new[] { (byte)'U' })
        {
            Uri = "";
        }

        /// <summary>
        /// The full URI. The longest abbreviation that starts it is stored as its code, e.g.
        /// "https://www.example.org" becomes 0x02 and "example.org".
        /// </summary>
        public string Uri
        {
            get
            {
                byte[] payload = Payload;
                string prefix = payload[0] < UriPrefixes.Length ? UriPrefixes[payload[0]] : "";
                return prefix + Encoding.UTF8.GetString(payload, 1, payload.Length - 1);
            }
            set
            {
                string uri = value ?? "";
                int code = 0;
                for (int i = 1; i < UriPrefixes.Length; i++)
                {
                    if (uri.StartsWith(UriPrefixes[i]) && UriPrefixes[i].Length > UriPrefixes[code].Length)
                    {
                        code = i;
                    }
                }
                byte[] rest = Encoding.UTF8.GetBytes(uri.Substring(UriPrefixes[code].Length));
                byte[] payload = new byte[rest.Length + 1];
                payload[0] = (byte)code;
                rest.CopyTo(payload, 1);
                Payload = payload;
            }
        }
    }
}
