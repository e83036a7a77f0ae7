/*
 * Provides a form row for one e-mail address with a privacy drop-down and a remove button. Both
 * constructors run init, which loads the XAML, fills the drop-down with the private, work and none
 * labels, and shows work. The value constructor then sets the address and the privacy label, and
 * getPrivacyType maps the label back to the enum. A remove click raises OnRemoveButtonClicked with
 * this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für EmailControl.xaml
    /// </summary>
    public partial class EMailControl : UserControl, IRemoveable
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public EMailControl()
        {
            LOG.Trace("Init EMailControl");
            init();
        }

        /// <summary>
        /// init must run first so the named elements exist. A null address leaves the box as init
        /// left it.
        /// </summary>
        public EMailControl(string email, VCardSDK.PrivacyType privacyType)
        {
            LOG.Trace("Init EMailControl with default values.");

            init();
            if (email != null)
            {
                emailText.Text = email;
            }

            // HOME shows the private label, NONE the none label, and any other value the work
            // label. For example, NONE shows the none label and reads back as NONE.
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
        }

        public event EventHandler OnRemoveButtonClicked;

        private void EmailTextOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
        }

        /// <summary>
        /// Must run before any named element is used. Its default work label is what an untouched
        /// form reads back as WORK.
        /// </summary>
        public void init()
        {
            InitializeComponent();
            emailText.TextChanged += EmailTextOnTextChanged;
            privacyTypeDropDown.ItemsSource = new[]
            {
                Properties.Resources.vcard_privacy_private,
                Properties.Resources.vcard_privacy_work,
                Properties.Resources.vcard_privacy_none
            };
            // add default values (if any)
            privacyTypeDropDown.Text = Properties.Resources.vcard_privacy_work;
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

        public string Email()
        {
            return emailText.Text;
        }

        /// <summary>
        /// Subscribers receive null as the EventArgs.
        /// </summary>
        private void RemoveControlButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnRemoveButtonClickedDelegate(this, null);
        }

        private void emailText_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
