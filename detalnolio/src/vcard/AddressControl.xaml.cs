/*
 * Provides a form row for one address with four text boxes, a privacy drop-down and a remove
 * button. Both constructors run init first. The value constructor then fills the boxes and turns
 * the privacy enum into a label, and getPrivacyType turns the label back into the enum. Both
 * mappings must therefore match the same resource strings. A remove click raises
 * OnRemoveButtonClicked with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für AddressControl.xaml
    /// </summary>
    public partial class AddressControl : UserControl, IRemoveable
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public AddressControl()
        {
            LOG.Trace("Init AddressControl");
            init();
        }

        /// <summary>
        /// init must run before the boxes are set, since the named elements exist only after
        /// InitializeComponent.
        /// </summary>
        public AddressControl(string strasse, string stadt, string land, string plz, VCardSDK.PrivacyType privacyType)
        {
            LOG.Trace("Init AddressControl with values");
            init();

            strasseText.Text = strasse;
            stadtText.Text = stadt;
            landText.Text = land;
            plzText.Text = plz;

            // HOME shows the private label, NONE the none label, and every other value the work
            // label. For example, WORK shows the work label, and getPrivacyType then returns WORK
            // again.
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

        /// <summary>
        /// The event is copied to a local before the null check, so a handler removed in between
        /// cannot cause a null call. The sender argument is ignored and this control is passed
        /// instead.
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
        /// Fills the drop-down with the private, work and none labels and shows work, so an
        /// untouched form reads back as WORK.
        /// </summary>
        public void init()
        {
            InitializeComponent();
            privacyTypeDropDown.ItemsSource = new[]
            {
                Properties.Resources.vcard_privacy_private,
                Properties.Resources.vcard_privacy_work,
                Properties.Resources.vcard_privacy_none
            };
            // add default values (if any)
            privacyTypeDropDown.Text = Properties.Resources.vcard_privacy_work;
        }

        public string Strasse()
        {
            return strasseText.Text;
        }

        public string Stadt()
        {
            return stadtText.Text;
        }

        public string Land()
        {
            return landText.Text;
        }

        public string plz()
        {
            return plzText.Text;
        }

        /// <summary>
        /// Checks the labels in the order work, private, none. Text that matches none of them
        /// returns HOME, not the WORK that init's default shows.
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
        /// Subscribers receive null as the EventArgs.
        /// </summary>
        private void RemoveControlButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnRemoveButtonClickedDelegate(this, null);
        }
    }
}
