// Stand-in for the NFC reader SDK's Tag: a tag on a simulated reader, kept in a file.
using TALNOLIO_SDK_Common.Types;

namespace TALNOLIO_SDK_Common.Model
{
    public class Tag
    {
        public string UID { get; set; }
        public bool IsLocked { get; set; }
        public TagType Tag_Type { get; set; }

        /// <summary>
        /// What the tag held when it was read, or what was last written to it.
        /// </summary>
        public byte[] Payload { get; set; }

        internal NfcDevice Device { get; set; }
        internal string File { get; set; }

        /// <summary>
        /// The bytes that a write stores on the tag.
        /// </summary>
        internal virtual byte[] PreparedData()
        {
            return null;
        }
    }
}
