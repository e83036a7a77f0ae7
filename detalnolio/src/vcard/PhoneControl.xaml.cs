/*
 * Provides a form row for one telephone number with a privacy drop-down, a number-type drop-down
 * and a remove button. Both constructors run init, which loads the XAML, fills both drop-downs
 * from resource labels, and selects work and telephone. The value constructor maps the given enums
 * to labels, and getPrivacyType and getNumberType parse the labels back, so both mappings must
 * match the same resource strings. Typed input into the number box is limited to digits and
 * hyphens.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für PhoneControl.xaml
    /// </summary>
    public partial class PhoneControl : System.Windows.Controls.UserControl, IRemoveable
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public PhoneControl()
        {
            LOG.Trace("Init PhoneControl");
            init();
        }

        /// <summary>
        /// init runs first so the named elements exist. The number is assigned as given and does
        /// not pass through the typing filter, which only sees typed input.
        /// </summary>
        public PhoneControl(string telefonnummer,
            VCardSDK.NumberType numberType,
            VCardSDK.PrivacyType privacyType)
        {
            LOG.Trace("Init PhoneControl with values.");
            init();
            telefonText.Text = telefonnummer;

            // HOME shows the private label, NONE the none label, and every other value the work
            // label.
            switch (privacyType)
            {
                case VCardSDK.PrivacyType.HOME:
                {
                    privacyTypeDropDown.Text = Properties.Resources.vcard_privacy_private;
                    break;
                }
                case VCardSDK.PrivacyType.NONE:
                {
                    privacyTypeDropDown.Text = Properties.Resources.vcard_privacy_none;
                    break;
                }

                default:
                {
                    privacyTypeDropDown.Text = Properties.Resources.vcard_privacy_work;
                    break;
                }
            }

            // CELL shows the mobile label and FAX the fax label. Every other NumberType shows the
            // telephone label, which getNumberType reads back as VOICE.
            switch (numberType)
            {
                case VCardSDK.NumberType.CELL:
                {
                    telefonTypeDropDown.Text = Properties.Resources.vcard_telephonetype_mobile;
                    break;
                }
                case VCardSDK.NumberType.FAX:
                {
                    telefonTypeDropDown.Text = Properties.Resources.vcard_telephonetype_fax;
                    break;
                }

                default:
                {
                    telefonTypeDropDown.Text = Properties.Resources.vcard_telephonetype_telephone;
                    break;
                }
            }
        }

        public event EventHandler OnRemoveButtonClicked;

        private void TelefonTextOnTextChanged(object sender,
            System.Windows.Controls.TextChangedEventArgs textChangedEventArgs)
        {
        }

        /// <summary>
        /// The event is copied to a local first, so a handler removed between the check and the
        /// call cannot cause a null call. The sender argument is ignored.
        /// </summary>
        private void OnRemoveButtonClickedDelegate(object sender, EventArgs e)
        {
            EventHandler handler = OnRemoveButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Must run before any named element is used. Its defaults, work and telephone, make an
        /// untouched form read back as WORK and VOICE.
        /// </summary>
        public void init()
        {
            InitializeComponent();
            telefonText.TextChanged += TelefonTextOnTextChanged;
            privacyTypeDropDown.ItemsSource = new[]
            {
                Properties.Resources.vcard_privacy_private,
                Properties.Resources.vcard_privacy_work,
                Properties.Resources.vcard_privacy_none
            };
            // for phones, we have more types
            telefonTypeDropDown.ItemsSource = new[]
            {
                Properties.Resources.vcard_telephonetype_mobile,
                Properties.Resources.vcard_telephonetype_fax,
                Properties.Resources.vcard_telephonetype_telephone
            };

            // add default values (if any)
            privacyTypeDropDown.Text = Properties.Resources.vcard_privacy_work;
            telefonTypeDropDown.Text = Properties.Resources.vcard_telephonetype_telephone;
        }

        public string Telefonnummer()
        {
            return telefonText.Text;
        }

        /// <summary>
        /// Compares against work, private, then none. Any other text returns HOME.
        /// </summary>
        public VCardSDK.PrivacyType getPrivacyType()
        {
            if (privacyTypeDropDown.Text.Equals(Properties.Resources.vcard_privacy_work))
            {
                return VCardSDK.PrivacyType.WORK;
            }
            if (privacyTypeDropDown.Text.Equals(Properties.Resources.vcard_privacy_private))
            {
                return VCardSDK.PrivacyType.HOME;
            }
            if (privacyTypeDropDown.Text.Equals(Properties.Resources.vcard_privacy_none))
            {
                return VCardSDK.PrivacyType.NONE;
            }
            return VCardSDK.PrivacyType.HOME;
        }

        /// <summary>
        /// The mobile label gives CELL and the fax label gives FAX. Any other text, the telephone
        /// label included, gives VOICE. For example, a control constructed with VOICE shows
        /// telephone and reads back as VOICE.
        /// </summary>
        public VCardSDK.NumberType getNumberType()
        {
            if (telefonTypeDropDown.Text.Equals(Properties.Resources.vcard_telephonetype_mobile))
            {
                return VCardSDK.NumberType.CELL;
            }
            if (telefonTypeDropDown.Text.Equals(Properties.Resources.vcard_telephonetype_fax))
            {
                return VCardSDK.NumberType.FAX;
            }
            // rest of cases
            return telefonTypeDropDown.Text.Equals(Properties.Resources.vcard_telephonetype_telephone)
                ? VCardSDK.NumberType.VOICE
                : VCardSDK.NumberType.VOICE;
        }

        private void RemoveControlButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnRemoveButtonClickedDelegate(this, null);
        }

        /// <summary>
        /// Setting Handled to true stops the typed text from reaching the box, so rejected
        /// characters never appear.
        /// </summary>
        private void TelefonText_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// The pattern matches any character that is neither a digit nor a hyphen, so text is
        /// allowed only if it contains no such character. For example, "0-9" passes, while "+" or a
        /// space is rejected.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9-]");
            return !regex.IsMatch(text);
        }
    }
}
