/*
 * Card entry with one e-mail address, marked for validation by the EmailAddress attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace de.talnolio.VCardSDK
{
    public class MailItem : CardItem
    {
        [EmailAddress(ErrorMessage = "E-Mail Adresse ist nicht gültig")]
        public string EMail { get; set; }
    }
}
