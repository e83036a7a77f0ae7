namespace de.talnolio.VCardSDK
{
    /// <summary>
    /// A telephone number with its kind (voice, fax, mobile). Privacy is inherited from CardItem.
    /// </summary>
    public class NumberItem : CardItem
    {
        public NumberItem()
        {
        }

        public NumberItem(PrivacyType privacy, NumberType type, string number)
        {
            Privacy = privacy;
            Type = type;
            Number = number;
        }

        public string Number { get; set; }
        public NumberType Type { get; set; }

        /// <summary>
        /// The number as it is dialled: spaces, slashes, dashes, dots and brackets are dropped and a
        /// leading "+" is kept, e.g. "+49 (030) 123-45/6" gives "+49030123456".
        /// </summary>
        public string NumberPlain()
        {
            if (Number == null)
            {
                return null;
            }
            return System.Text.RegularExpressions.Regex.Replace(Number, @"[\s/\-.()\[\]]", "");
        }
    }
}
