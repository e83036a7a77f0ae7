/*
 * Plain data holder for one vCard contact, filled from spreadsheet rows and turned into text by
 * VCardUtil. The three item lists are get-only and start empty, so callers add to them and never
 * see null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace de.talnolio.VCardSDK
{

    public class Profile
    {
        public string Prefix { get; set; }
        public string Firstname { get; set; }
        public string AdditionalName { get; set; }
        public string Lastname { get; set; }
        public string Suffix { get; set; }

        /// <summary>
        /// The Url check runs only when DataAnnotations validation is invoked; assigning an invalid
        /// Website is not blocked.
        /// </summary>
        [Url(ErrorMessage = "URL ist nicht gültig")]
        public string Website { get; set; }
        public string Company { get; set; }
        public string Title { get; set; }
        public string Role { get; set; }
        public string Note { get; set; }
        public List<AddressItem> AddressItems { get; } = new List<AddressItem>();
        public List<NumberItem> NumberItems { get; } = new List<NumberItem>();
        public List<MailItem> EMailItems { get; } = new List<MailItem>();
    }
}
