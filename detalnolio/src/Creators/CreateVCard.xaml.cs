/*
 * A dialog that builds or edits a vCard profile from a vertical list of form controls shown
 * through vCardControls. init sets out fixed sections for name, company, phone, e-mail, address,
 * website and note, each under a DynamicFormHeader; phone, e-mail and address also get a
 * DynamicFormElementCreator in the list, whose button inserts a removable entry just above it.
 * When a tag is passed, its Profile fills the fixed controls and adds one entry per stored phone,
 * e-mail and address. OK builds a new Profile by walking every control in list order, and Cancel
 * marks the dialog so GetVCard returns null.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using de.talnolio;
using de.talnolio.Creators;
using de.talnolio.Model;
using de.talnolio.VCardSDK;
using de.talnolio.vcard;
using NLog;

namespace de.talnolio.Creators
{
    public partial class CreateVCard : Window
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        DynamicFormElementCreator AddressCreator;
        DynamicFormElementCreator EMailCreator;
        DynamicFormElementCreator NoteCreator;
        DynamicFormElementCreator PhoneCreator;
        DynamicFormElementCreator WebsiteCreator;
        /// <summary>
        /// Set only by the edit constructor, so hasToUpdateTime is true for new cards only.
        /// </summary>
        private readonly bool CreatedBefore = false;

        /// <summary>
        /// Set only by the Cancel button; GetVCard checks it before handing out the profile.
        /// </summary>
        public bool Canceled = false;
        /// <summary>
        /// Holds the edited tag's profile after init and is replaced by a newly built Profile when
        /// OK is pressed.
        /// </summary>
        private Profile CardProfile = null;

        /// <summary>
        /// The order of this collection is both the order shown on screen and the order in which OK
        /// reads the fields.
        /// </summary>
        private ObservableCollection<UserControl> Controls { get; } = new ObservableCollection<UserControl>();

        public CreateVCard()
        {
            LOG.Trace("Create new VCARD");            
            init(null);
        }

        public CreateVCard(VCardTag tag)
        {
            LOG.Trace("Edit VCARD");
            init(tag);
            // CreatedBefore is still false while init runs and becomes true only afterwards;
            // assigning the readonly field is allowed here because this is a constructor.
            CreatedBefore = true;
        }

        private void init(VCardTag tag)
        {
            LOG.Trace("Init main form elements");

            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                LOG.Error(e);
                // A failure to load the XAML is logged and rethrown, so the constructor fails
                // instead of returning a half-built window.
                throw;
            }

            // Making the main window the owner keeps the dialog above it and closes the dialog
            // together with it.
            Owner = Application.Current.MainWindow;
            
            // The collection is bound before it is filled, so every later Add, Insert and Remove
            // shows up in the form at once.
            vCardControls.ItemsSource = Controls;
            
            //PersonalData
            DynamicFormHeader personalHeader = new DynamicFormHeader(Properties.Resources.vcard_PersonalData);

            NameControl nameControl = new NameControl();

            //CompanyData
            DynamicFormHeader companyHeader = new DynamicFormHeader(Properties.Resources.vcard_workplace_name);
            CompanyControl companyControl = new CompanyControl();

            //TelephoneData
            DynamicFormHeader phoneHeader = new DynamicFormHeader(Properties.Resources.vcard_TelephoneHeader);

            PhoneCreator = new DynamicFormElementCreator(Properties.Resources.vcard_add_telephone);
            PhoneCreator.ButtonClickedEvent += CreatePhoneOnButtonClickedEvent;

            //EmailData
            DynamicFormHeader emailHeader = new DynamicFormHeader(Properties.Resources.vcard_EmailHeader);

            EMailCreator = new DynamicFormElementCreator(Properties.Resources.vcard_add_email);
            EMailCreator.ButtonClickedEvent += CreateEMailOnButtonClickedEvent;

            //WebsiteData
            DynamicFormHeader websiteHeader = new DynamicFormHeader(Properties.Resources.vcard_WebsiteHeader);

            WebsiteCreator = new DynamicFormElementCreator(Properties.Resources.vcard_add_website);
            WebsiteCreator.ButtonClickedEvent += CreateWebsiteOnButtonClickedEvent;

            WebsiteControl websiteControl = new WebsiteControl();

            //NoteData
            DynamicFormHeader noteHeader = new DynamicFormHeader(Properties.Resources.vcard_NoteHeader);

            NoteCreator = new DynamicFormElementCreator(Properties.Resources.vcard_note);
            NoteCreator.ButtonClickedEvent += CreateNoteOnButtonClickedEvent;

            NoteControl noteControl = new NoteControl();

            //AddressData
            DynamicFormHeader addressHeader = new DynamicFormHeader(Properties.Resources.vcard_AdressHeader);

            AddressCreator = new DynamicFormElementCreator(Properties.Resources.vcard_add_adress);
            AddressCreator.ButtonClickedEvent += CreateAddressOnButtonClickedEvent;

            //Add to Controls
            Controls.Add(personalHeader);
            // Each creator is added right after its header, so inserting at a creator's index
            // places new entries between the header and the add button of that section.
            Controls.Add(nameControl);
            Controls.Add(companyHeader);
            Controls.Add(companyControl);
            Controls.Add(phoneHeader);
            Controls.Add(PhoneCreator);
            Controls.Add(emailHeader);
            Controls.Add(EMailCreator);
            Controls.Add(addressHeader);
            Controls.Add(AddressCreator);
            Controls.Add(websiteHeader);
            Controls.Add(websiteControl);
            Controls.Add(noteHeader);
            Controls.Add(noteControl);

            if (tag != null)
            {
                LOG.Trace("Populate form with existing data");
                // The form keeps the tag's own profile object; OK later replaces this reference
                // with a new Profile rather than changing the old one.
                CardProfile = tag.card;

                //Update existing Controls
                nameControl.UpdateValues(CardProfile.Prefix, CardProfile.Firstname, CardProfile.AdditionalName, CardProfile.Lastname, CardProfile.Suffix);
                companyControl.update(CardProfile.Company, CardProfile.Title, CardProfile.Role);

                foreach (var phone in CardProfile.NumberItems)
                {
                    PhoneControl control = new PhoneControl(phone.Number, phone.Type, phone.Privacy);
                    // Inserting at the creator's current index keeps stored entries in order: with
                    // the creator at index p, the first number goes to p and pushes the creator to
                    // p+1, and the second number then goes to p+1, after the first.
                    Controls.Insert(Controls.IndexOf(PhoneCreator), control);
                    control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
                }

                foreach (var mail in CardProfile.EMailItems)
                {
                    EMailControl control = new EMailControl(mail.EMail, mail.Privacy);
                    Controls.Insert(Controls.IndexOf(EMailCreator), control);
                    control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
                }

                foreach (var address in CardProfile.AddressItems)
                {
                    AddressControl control = new AddressControl(address.Street, address.City, address.Country, address.Zip, address.Privacy);
                    Controls.Insert(Controls.IndexOf(AddressCreator), control);
                    control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
                }
                // Website and note reuse the single controls created above instead of adding new
                // entries.
                websiteControl.UpdateValues(CardProfile.Website);
                noteControl.UpdateValues(CardProfile.Note);
            }
        }

        private void CreateNoteOnButtonClickedEvent(object sender)
        {
            NoteControl control = new NoteControl();
            control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
            Controls.Insert(Controls.IndexOf(NoteCreator), control);
        }

        private void CreateWebsiteOnButtonClickedEvent(object sender)
        {
            WebsiteControl control = new WebsiteControl();
            control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
            Controls.Insert(Controls.IndexOf(WebsiteCreator), control);
        }

        private void ControlOnOnRemoveButtonClicked(object sender, EventArgs eventArgs)
        {
            // Taking the control out of the bound collection removes it from the form, and OK no
            // longer reads it.
            Controls.Remove((UserControl)sender);
        }

        private void CreateAddressOnButtonClickedEvent(object sender)
        {
            AddressControl control = new AddressControl();
            control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
            // A new address entry lands directly above the address creator, so it becomes the last
            // of the address entries; phone and e-mail work the same way with their own creators.
            Controls.Insert(Controls.IndexOf(AddressCreator), control);
        }

        private void CreatePhoneOnButtonClickedEvent(object sender)
        {
            PhoneControl control = new PhoneControl();
            control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
            Controls.Insert(Controls.IndexOf(PhoneCreator), control);
        }

        private void CreateEMailOnButtonClickedEvent(object sender)
        {
            EMailControl control = new EMailControl();
            control.OnRemoveButtonClicked += ControlOnOnRemoveButtonClicked;
            Controls.Insert(Controls.IndexOf(EMailCreator), control);
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // A fresh Profile is built on each press, so whatever CardProfile held before,
            // including the profile loaded for editing, is replaced.
            CardProfile = new Profile();

            // Controls are matched by type, not by position. Name, company, website and note
            // controls overwrite single fields, so if one type appeared twice the later one would
            // win, while each e-mail, phone and address control adds one item in list order.
            foreach (var control in Controls)
            {
                if (control is NameControl)
                {
                    CardProfile.Firstname = ((NameControl) control).Vorname();
                    CardProfile.AdditionalName = ((NameControl) control).Mittelname();
                    CardProfile.Lastname = ((NameControl) control).Nachname();
                    CardProfile.Prefix = ((NameControl) control).Praefix();
                    CardProfile.Suffix = ((NameControl) control).Suffix();
                }

                if (control is EMailControl)
                {
                    MailItem mailItem = new MailItem();
                    mailItem.EMail = ((EMailControl) control).Email();
                    mailItem.Privacy = ((EMailControl) control).getPrivacyType();
                    CardProfile.EMailItems.Add(mailItem);
                }

                if (control is CompanyControl)
                {
                    // Company data is read from the control's text boxes directly, where the other
                    // sections go through accessor methods.
                    CardProfile.Company = ((CompanyControl) control).firmaText.Text;
                    CardProfile.Title = ((CompanyControl) control).positionText.Text;
                    CardProfile.Role = ((CompanyControl) control).roleText.Text;
                }

                if (control is PhoneControl)
                {
                    NumberItem numberItem = new NumberItem();
                    numberItem.Number = ((PhoneControl) control).Telefonnummer();
                    numberItem.Privacy = ((PhoneControl) control).getPrivacyType();
                    numberItem.Type = ((PhoneControl) control).getNumberType();

                    CardProfile.NumberItems.Add(numberItem);
                }

                if (control is WebsiteControl)
                {
                    CardProfile.Website = ((WebsiteControl) control).Website();
                }

                if (control is AddressControl)
                {
                    AddressItem address = new AddressItem();

                    address.Street = ((AddressControl)control).Strasse();
                    address.City = ((AddressControl)control).Stadt();
                    address.Country = ((AddressControl)control).Land();
                    address.Zip = ((AddressControl)control).plz();

                    address.Privacy = ((AddressControl)control).getPrivacyType();

                    CardProfile.AddressItems.Add(address);
                }

                if (control is NoteControl)
                {
                    CardProfile.Note = ((NoteControl)control).Notiz();
                }
            }

            // OK closes without setting Canceled, so GetVCard afterwards returns the profile just
            // built.
            Close();
        }

        private void CancelButtonOnClick(object sender, RoutedEventArgs e)
        {
            Canceled = true;
            Close();
        }

        /// <summary>
        /// If the window is closed with neither button, Canceled stays false and the result is the
        /// profile loaded in init when editing, or null for a new card.
        /// </summary>
        public Profile GetVCard()
        {
            if (Canceled)
                return null;
            else
                return CardProfile;
        }

        /// <summary>
        /// True for a new card, false when an existing one is edited.
        /// </summary>
        public bool hasToUpdateTime()
        {
            return !CreatedBefore;
        }
    }
}
