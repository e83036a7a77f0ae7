/*
 * Wraps a contact Profile as a vCard tag. card is left out of XML serialization and is stored
 * instead through bytesToWrite as an XML string, so that getter and setter have to stay symmetric.
 * Nachname, Vorname, GetTitle and ContentByteSizeNDEF all read card directly and need it to be
 * non-null.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using de.talnolio.Model;
using de.talnolio.VCardSDK;
using NdefLibrary.Ndef;

namespace de.talnolio.Model
{
    public class VCardTag : BaseTag
    {
        public VCardTag()
        {
            this.tagType = BaseTag.TagType.VCARD;
        }

        public VCardTag(Profile card)
        {
            this.tagType = BaseTag.TagType.VCARD;
            this.card = card;
        }

        [XmlIgnore]
        public Profile card { get; set; }




        /// <summary>
        /// Returns a XML String of the vCards Profil-data
        /// </summary>
        /// <returns>vCard-XML-String</returns>

        public string bytesToWrite
        {
            get
            {
                // Serializes with card's runtime type, while the setter reads the XML back as
                // Profile.
                XmlSerializer xsSubmit = new XmlSerializer(card.GetType());

                using (var sww = new System.IO.StringWriter())
                {
                    xsSubmit.Serialize(sww, card);
                    return sww.ToString();
                }

            }

            set
            {
                XmlSerializer xsSubmit = new XmlSerializer(typeof(Profile));
                using (System.IO.TextReader reader = new System.IO.StringReader(value))
                {
                    // Assigning a value replaces card with a newly deserialized Profile instead of
                    // updating the old one.
                    card = (Profile)xsSubmit.Deserialize(reader);
                }


            }
        }

        public string Nachname
        {
            get
            {
                return this.card.Lastname;
            }

            set
            {
                this.card.Lastname = value;
            }
        }

        public string Vorname
        {
            get
            {
                return this.card.Firstname;
            }

            set
            {
                this.card.Firstname = value;
            }
        }

        public override string GetTitle()
        {
            string title = "";
            // Prefix and Suffix are compared with Equals, so they must be non-null.
            if (!card.Prefix.Equals(""))
            {
                title += card.Prefix + " ";
            }

            title += card.Firstname + " ";
            title += card.Lastname;

            if (!card.Suffix.Equals(""))
            {
                title += " " + card.Suffix;
            }

            // Collapses triple spaces, then double spaces, once each. Example: Prefix "Dr", an
            // empty Firstname and Lastname "B" give "Dr  B", which becomes "Dr B". Without a
            // prefix, an empty Firstname leaves a leading space.
            title = title.Replace("   ", " ");
            title = title.Replace("  ", " ");

            return title;
        }

        public override int ContentByteSizeNDEF()
        {
            int totalSize = 0;
            
                NdefMessage message = new NdefMessage();
                var nDefVCardRecord = new NdefVcardRecordBase();
                // The size covers the whole serialized message around the UTF-8 vCard text from
                // VCardUtil.CreateVCard.
                nDefVCardRecord.Payload = Encoding.UTF8.GetBytes(VCardUtil.CreateVCard(this.card, true));
                message.Add(nDefVCardRecord);
                totalSize = message.ToByteArray().Length;

            

            return totalSize;
        }
    }
}
