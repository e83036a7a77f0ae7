// Stand-in for the NFC reader SDK's ApiType.
namespace TALNOLIO_SDK_Common.Types
{
    public enum ApiType
    {
        NOT_DEFINED,
        PCSC,
        UFR
    }
}
