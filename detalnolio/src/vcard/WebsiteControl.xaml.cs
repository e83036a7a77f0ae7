/*
 * Provides a form row for one website address. It is created empty by init, filled through
 * UpdateValues, and Website returns the current text. A remove click raises OnRemoveButtonClicked
 * with this control as sender and null event data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für WebsiteControl.xaml
    /// </summary>
    public partial class WebsiteControl : UserControl, IRemoveable
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public WebsiteControl()
        {
            LOG.Trace("Init WebsiteControl");

            init();
        }

        public event EventHandler OnRemoveButtonClicked;

        public void UpdateValues(string website)
        {
            websiteText.Text = website;
        }

        private void WebsiteTextOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
        }

        /// <summary>
        /// InitializeComponent must come before the handler is attached, since websiteText exists
        /// only after it.
        /// </summary>
        public void init()
        {
            InitializeComponent();
            websiteText.TextChanged += WebsiteTextOnTextChanged;
        }

        /// <summary>
        /// The event is copied to a local first, so a handler removed between the check and the
        /// call cannot cause a null call.
        /// </summary>
        private void OnRemoveButtonClickedDelegate(object sender, EventArgs e)
        {
            EventHandler handler = OnRemoveButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string Website()
        {
            return websiteText.Text;
        }

        private void RemoveControlButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnRemoveButtonClickedDelegate(this, null);
        }
    }
}
