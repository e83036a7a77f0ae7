// Stand-in for the NDEF library's NdefMessage (namespace NdefLibrary.Ndef), which the package
// registry does not serve.
using System.Collections.Generic;
using System.IO;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// The records of one NDEF message, in order.
    /// </summary>
    public class NdefMessage : List<NdefRecord>
    {
        public NdefMessage()
        {
        }

        public NdefMessage(IEnumerable<NdefRecord> records) : base(records)
        {
        }

        /// <summary>
        /// The records one after another; the first carries MB, the last ME.
        /// </summary>
        public byte[] ToByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                for (int i = 0; i < Count; i++)
                {
                    this[i].WriteTo(stream, i == 0, i == Count - 1);
                }
                return stream.ToArray();
            }
        }
    }
}
