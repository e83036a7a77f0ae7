/*
 * Enumerations classifying contact details by privacy context and telephone number kind.
 */
namespace de.talnolio.VCardSDK
{
    public enum PrivacyType
    {
        HOME,
        WORK,
        NONE
    }

    public enum NumberType
    {
        CELL,
        FAX,
        VOICE
    }
}
