// Stand-in for the NFC reader SDK's reader type: the API a reader is reached by and its short name.
namespace TALNOLIO_SDK_Common.Types
{
    public class ReaderType
    {
        internal ReaderType(ApiType apiType, string shortname)
        {
            ApiType = apiType;
            Shortname = shortname;
        }

        public ApiType ApiType { get; }
        public string Shortname { get; }
    }
}
