/*
 * Checks the exact text VCardUtil.CreateVCard produces for a Profile, in the compact (true) and
 * full (false) forms, with every line ending in Environment.NewLine.
 */
using System;
using de.talnolio.VCardSDK;
using Xunit;

namespace de.talnolio.Tests
{
    public class VCardUtilTests
    {
        private static string Lines(params string[] lines)
        {
            // Ends with a final line break too, so a Contains check matches whole lines only.
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        private static Profile Card()
        {
            Profile card = new Profile { Prefix = "Dr.", Firstname = "Max", Lastname = "Mustermann", Suffix = "", Company = "Muster GmbH", Title = "Leiter", Role = "Vertrieb", Website = "https://www.example.org", Note = "Hallo, Welt!" };
            // Spaces, brackets, dash, slash and dot are all removed in TEL: "+49 (030) 123-45/6.7"
            // becomes "+490301234567".
            card.NumberItems.Add(new NumberItem(PrivacyType.WORK, NumberType.VOICE, "+49 (030) 123-45/6.7"));
            // PrivacyType.NONE yields a plain EMAIL line with no type parameter.
            card.EMailItems.Add(new MailItem { EMail = "max@example.org", Privacy = PrivacyType.NONE });
            card.AddressItems.Add(new AddressItem { Street = "Hauptstr. 1", Zip = "12345", City = "Berlin", Country = "DE" });
            return card;
        }

        [Fact]
        public void CompactVCardHoldsTheProfileInFixedOrder()
        {
            // The compact form has no FN, LABEL or TZ lines. The note loses its comma and
            // exclamation mark, and the empty additional name and suffix leave empty fields in N.
            Assert.Equal(Lines(
                "BEGIN:VCARD",
                "VERSION:3.0",
                "N:Mustermann;Max;;Dr.;",
                "TITLE:Leiter",
                "ROLE:Vertrieb",
                "ORG:Muster GmbH",
                "TEL;type=WORK;type=VOICE:+490301234567",
                "EMAIL:max@example.org",
                "ADR;type=WORK:;;Hauptstr. 1;Berlin;;12345;DE",
                "URL:https://www.example.org",
                "NOTE:Hallo Welt",
                "END:VCARD"), VCardUtil.CreateVCard(Card(), true));
        }

        [Fact]
        public void APhoneOrAddressWithoutPrivacyTypeHasNoEmptyParameter()
        {
            Profile card = new Profile { Firstname = "Max", Lastname = "Mustermann" };
            card.NumberItems.Add(new NumberItem(PrivacyType.NONE, NumberType.CELL, "0170 123456"));
            card.AddressItems.Add(new AddressItem { Street = "Hauptstr. 1", Zip = "12345", City = "Berlin", Country = "DE", Privacy = PrivacyType.NONE });

            string vcard = VCardUtil.CreateVCard(card, false);

            // With PrivacyType.NONE only the number kind stays as a parameter.
            Assert.Contains(Lines("TEL;type=CELL:0170123456"), vcard);
            Assert.Contains(Lines("ADR:;;Hauptstr. 1;Berlin;;12345;DE", "LABEL:Hauptstr. 1 12345, Berlin DE"), vcard);
        }

        [Fact]
        public void FullVCardAddsNameLabelAndTimezone()
        {
            string vcard = VCardUtil.CreateVCard(Card(), false);

            Assert.Contains(Lines("FN:Dr. Max Mustermann", "N:Mustermann;Max;;Dr.;"), vcard);
            Assert.Contains(Lines("ADR;type=WORK:;;Hauptstr. 1;Berlin;;12345;DE", "LABEL;type=WORK:Hauptstr. 1 12345, Berlin DE"), vcard);
            // The full form ends with a fixed TZ line before END.
            Assert.EndsWith(Lines("TZ:+0100", "END:VCARD"), vcard);
        }
    }
}
