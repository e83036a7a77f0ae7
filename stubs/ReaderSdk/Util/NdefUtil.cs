// Stand-in for the NFC reader SDK's NdefUtil.
using System.Linq;
using System.Text;
using NdefLibrary.Ndef;

namespace TALNOLIO_SDK_Common.Util
{
    public static class NdefUtil
    {
        /// <summary>
        /// The text of the message's records, one line each: a URI record's URI, a text record's
        /// text, else the payload read as UTF-8.
        /// </summary>
        public static string GetPlainTextAsString(NdefMessage message)
        {
            return string.Join("\n", message.Select(record =>
                record is NdefUriRecord uri ? uri.Uri :
                record is NdefTextRecord text ? text.Text :
                Encoding.UTF8.GetString(record.Payload ?? new byte[0])));
        }
    }
}
