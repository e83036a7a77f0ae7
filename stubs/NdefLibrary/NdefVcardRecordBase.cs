// Stand-in for the NDEF library's NdefVcardRecordBase (namespace NdefLibrary.Ndef), which the
// package registry does not serve.
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// MIME record of type "text/x-vCard" whose payload is the vCard text in UTF-8.
    /// </summary>
    public class NdefVcardRecordBase : NdefRecord
    {
        public NdefVcardRecordBase() : base(TypeNameFormatType.Mime, Encoding.ASCII.GetBytes("text/x-vCard"))
        {
        }

        /// <summary>
        /// True when the record is a MIME record whose payload holds one vCard from BEGIN:VCARD to
        /// END:VCARD.
        /// </summary>
        public bool CheckIfValid()
        {
            if (TypeNameFormat != TypeNameFormatType.Mime || Type == null || Type.Length == 0 || Payload == null)
            {
                return false;
            }
            string vcard = Encoding.UTF8.GetString(Payload).Trim();
            return vcard.StartsWith("BEGIN:VCARD") && vcard.EndsWith("END:VCARD");
        }
    }
}
