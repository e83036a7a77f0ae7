/*
 * Base card entry whose privacy starts as WORK until it is changed.
 */
namespace de.talnolio.VCardSDK
{
    public class CardItem
    {
        public CardItem()
        {
            Privacy = PrivacyType.WORK;
        }

        public PrivacyType Privacy { get; set; }
    }
}
