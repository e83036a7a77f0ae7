// Stand-in for the NFC reader SDK's TagType: the chip and its user memory.
namespace TALNOLIO_SDK_Common.Types
{
    public class TagType
    {
        /// <summary>
        /// NTAG213, with 144 bytes of user data.
        /// </summary>
        public static readonly TagType NCaltetec3 = new TagType("NTAG213", 144);

        private TagType(string chipName, int userDataSize)
        {
            ChipName = chipName;
            UserDataSize = userDataSize;
        }

        public string ChipName { get; }
        public int UserDataSize { get; }
    }
}
