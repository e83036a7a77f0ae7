/*
 * Builds vCard 3.0 text for a Profile by filling %placeholder% templates through string
 * replacement. CreateVCard joins sections in a fixed order: BEGIN and VERSION, name and
 * organisation lines, TEL and EMAIL, ADR, URL and NOTE, then END. With compact set, REV, FN, the
 * LABEL line after each ADR and TZ are left out. Every line ends with Environment.NewLine.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace de.talnolio.VCardSDK
{
    class VCardUtil
    {

        //see https://en.wikipedia.org/wiki/VCard for more options

        private static readonly string Linebreak = Environment.NewLine;

        /// <summary>
        /// The note template carries its own line break, so the caller appends it without adding
        /// another.
        /// </summary>
        private static string Note = "NOTE:%note%" + Linebreak;
        private static string EncImage = "PHOTO;ENCODING=BASE64;TYPE=JPEG:" + Linebreak + "%encodedImage%";

        private const string Header = "BEGIN:VCARD";
        private const string VersionIOS = "VERSION:3.0";
        private const string Rev = "REV:%date%";
        /// <summary>
        /// A set Prefix is inserted with a trailing space, e.g. Prefix "Dr.", Anna, Schmidt gives
        /// "FN:Dr. Anna Schmidt"; without it, "FN:Anna Schmidt".
        /// </summary>
        private const string Fn = "FN:%prefixes%%firstname% %lastname%";
        /// <summary>
        /// Fields follow the vCard N order family;given;additional;prefixes;suffixes, e.g.
        /// "N:Schmidt;Anna;;Dr.;".
        /// </summary>
        private const string Name = "N:%lastname%;%firstname%;%additionalName%;%prefixes%;%suffixes%";
        private const string Photo = "PHOTO;VALUE=URL;TYPE=JPG:%profilePicture%";
        private const string PrivacyQualifier = "type=%privacy%";
        private const string Organisation = "ORG:%company%";
        private const string Title = "TITLE:%title%";
        private const string Role = "ROLE:%role%";
        /// <summary>
        /// Seven ADR components: post-office box and extended address stay empty, as does the
        /// region between city and postcode.
        /// </summary>
        private const string AddressItem = "ADR;%privacyQ%:;;%street%;%city%;;%zip%;%country%";
        private const string AddressItemLabel = "LABEL;%privacyQ%:%street% %zip%, %city% %country%";
        private const string NumberItem = "TEL;%privacyQ%;type=%numberType%:%number%";
        private const string EmailItem = "EMAIL;%privacyQ%:%email%";
        private const string Website = "URL:%url%";
        private const string Uid = "UID:%uid%";
        /// <summary>
        /// The offset is fixed at +0100 whatever the machine's time zone.
        /// </summary>
        private const string Timezone = "TZ:+0100";
        private const string Footer = "END:VCARD";
        private const string MIMETYPE = "text/x-vcard";

        public static string CreateVCard(Profile p, bool compact)
        {
            StringBuilder result = new StringBuilder();
            result.Append(CreateHead(compact));
            result.Append(CreatePersonInfo(p, false, compact));
            result.Append(CreateContactInfo(p));
            result.Append(CreateAddressInfo(p, compact));
            result.Append(CreateNoteAndUrlInfo(p));
            result.Append(CreateFoot(compact));
            return result.ToString();
        }

        /// <summary>
        /// Privacy and number type are written by their enum names; a privacy other than NONE adds
        /// a type= qualifier.
        /// </summary>
        private static string CreateContactInfo(Profile profile, bool privacyQualifier = true)
        {
            StringBuilder result = new StringBuilder();

            foreach (NumberItem number in profile.NumberItems)
            {
                string contactinfo = NumberItem;
                string prefix = "";
                if (PrivacyType.NONE != number.Privacy)
                {
                    prefix = PrivacyQualifier.Replace("%privacy%", number.Privacy.ToString());
                }

                // Without a privacy type the qualifier goes with its semicolon: "TEL;type=CELL:0170".
                string privacyQ = prefix.Equals("") ? "%privacyQ%;" : "%privacyQ%";
                // With a privacy type only the placeholder is replaced, e.g.
                // "TEL;type=WORK;type=VOICE:" followed by the number.
                contactinfo = contactinfo.Replace(privacyQ, prefix);
                contactinfo = contactinfo.Replace("%numberType%", number.Type.ToString());
                contactinfo = contactinfo.Replace("%number%", number.NumberPlain());
                result.Append(contactinfo).Append(Linebreak);
            }

            foreach (MailItem mail in profile.EMailItems)
            {
                string contactinfo = EmailItem;
                string prefix = "";
                if (PrivacyType.NONE != mail.Privacy)
                {
                    prefix = PrivacyQualifier.Replace("%privacy%", mail.Privacy.ToString());
                }

                // Without privacy every semicolon of the template is stripped before the address
                // goes in, turning "EMAIL;%privacyQ%:" into "EMAIL:"; stripping afterwards would
                // also remove semicolons from the address.
                if (prefix.Equals(""))
                {
                    contactinfo = contactinfo.Replace(";", "");
                }

                contactinfo = contactinfo.Replace("%privacyQ%", prefix);
                contactinfo = contactinfo.Replace("%email%", mail.EMail);
                result.Append(contactinfo).Append(Linebreak);
            }
            return result.ToString();
        }

        private static string CreateNoteAndUrlInfo(Profile profile)
        {
            StringBuilder result = new StringBuilder();

            // Null and empty values write no line, so a card may have neither URL nor NOTE.
            if (profile.Website != null && !profile.Website.Equals(""))
            {
                string websiteinfo = Website.Replace("%url%", profile.Website);
                result.Append(websiteinfo).Append(Linebreak);
            }

            if (profile.Note != null && !profile.Note.Equals(""))
            {
                string note = profile.Note;
                // Removes each run of characters other than letters, digits, underscore, dot and
                // whitespace, so ':', ';' and ',' never reach the NOTE line, e.g. "Tel: +49 (0)30"
                // becomes "Tel 49 030".
                note = Regex.Replace(note, @"[^\w_.\s]+", "", RegexOptions.Compiled);
                string noteinfo = Note.Replace("%note%", note);
                result.Append(noteinfo);
            }


            return result.ToString();
        }

        private static string CreateAddressInfo(Profile p, bool compact, bool privacyQualifier = true)
        {
            StringBuilder result = new StringBuilder();
            foreach (AddressItem address in p.AddressItems)
            {

                string prefix = "";
                if (PrivacyType.NONE != address.Privacy)
                {
                    prefix = PrivacyQualifier.Replace("%privacy%", address.Privacy.ToString());
                }
                // Without a privacy type the qualifier goes with its semicolon: "ADR:;;Hauptstr. 1;...".
                string privacyQ = prefix.Equals("") ? ";%privacyQ%" : "%privacyQ%";
                // A null street, city, zip or country makes Replace remove its placeholder,
                // leaving that component empty.
                string addressinfo = AddressItem.Replace(privacyQ, prefix).Replace("%street%", address.Street).Replace("%city%", address.City).Replace("%zip%", address.Zip).Replace("%country%", address.Country);
                result.Append(addressinfo).Append(Linebreak);

                if (!compact)
                {
                    // The LABEL line repeats the address as one readable string in the form street
                    // zip, city country, with the same qualifier as ADR.
                    string addressinfoLabel = AddressItemLabel.Replace(privacyQ, prefix).Replace("%street%", address.Street).Replace("%zip%", address.Zip).Replace("%city%", address.City).Replace("%country%", address.Country);
                    result.Append(addressinfoLabel).Append(Linebreak);
                }

            }
            return result.ToString();
        }

        /// <summary>
        /// FN is written for every non-compact card even when both names are empty, while N needs a
        /// first or last name; a null name is replaced by nothing. TITLE, ROLE and ORG follow only
        /// when set.
        /// </summary>
        private static string CreatePersonInfo(Profile p, bool forapple, bool compact, bool privacyQualifier = true)
        {
            StringBuilder result = new StringBuilder();
            if (!compact)
            {
                string fn = Fn.Replace("%firstname%", p.Firstname).Replace("%lastname%", p.Lastname);
                if (p.Prefix != null && p.Prefix.Length > 0)
                {
                    fn = fn.Replace("%prefixes%", p.Prefix + " ");
                }
                else
                {
                    fn = fn.Replace("%prefixes%", "");
                }
                result.Append(fn).Append(Linebreak);
            }


            if ((p.Firstname != null && p.Firstname.Length > 0) || (p.Lastname != null && p.Lastname.Length > 0))
            {
                string name = Name.Replace("%firstname%", p.Firstname).Replace("%lastname%", p.Lastname);
                if (p.Prefix != null && p.Prefix.Length > 0)
                {
                    name = name.Replace("%prefixes%", p.Prefix);
                }
                else
                {
                    name = name.Replace("%prefixes%", "");
                }
                if (p.Suffix != null && p.Suffix.Length > 0)
                {
                    name = name.Replace("%suffixes%", p.Suffix);
                }
                else
                {
                    name = name.Replace("%suffixes%", "");
                }
                if (p.AdditionalName != null && p.AdditionalName.Length > 0)
                {
                    name = name.Replace("%additionalName%", p.AdditionalName);
                }
                else
                {
                    name = name.Replace("%additionalName%", "");
                }
                result.Append(name).Append(Linebreak);
            }

            if (p.Title != null && p.Title.Length > 0)
            {
                string title = Title.Replace("%title%", p.Title);
                result.Append(title).Append(Linebreak);
            }

            if (p.Role != null && p.Role.Length > 0)
            {
                string role = Role.Replace("%role%", p.Role);
                result.Append(role).Append(Linebreak);
            }

            if (p.Company != null && p.Company.Length > 0)
            {
                string org = Organisation.Replace("%company%", p.Company);
                result.Append(org).Append(Linebreak);
            }
            return result.ToString();
        }

        private static string CreateHead(bool compact)
        {
            StringBuilder result = new StringBuilder();
            result.Append(Header).Append(Linebreak);
            result.Append(VersionIOS).Append(Linebreak);
            // REV is the local creation time as 14 digits from year down to second, so two cards
            // built from the same profile at different times differ.
            if (!compact) result.Append(Rev.Replace("%date%", DateTime.Now.ToString("yyyyMMddHHmmss"))).Append(Linebreak);
            return result.ToString();
        }

        private static string CreateFoot(bool compact)
        {
            StringBuilder result = new StringBuilder();
            // TZ comes right before END, and only in non-compact cards.
            if (!compact) result.Append(Timezone).Append(Linebreak);

            result.Append(Footer).Append(Linebreak);
            return result.ToString();
        }
    }
}
