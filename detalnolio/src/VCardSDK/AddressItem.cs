/*
 * Holds one postal address as five settable strings plus the privacy level inherited from
 * CardItem.
 */
namespace de.talnolio.VCardSDK
{
    [System.Serializable]
    public class AddressItem : CardItem
    {
        public string City { get; set; }
        public string Country { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string State { get; set; }
    }
}
