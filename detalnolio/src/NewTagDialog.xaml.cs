/*
 * Offers a choice of new tag type (text, URL or vCard) or cancelling; each button sets its own
 * flag and closes the window, so the caller reads the flags once the dialog has closed.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.talnolio
{
    public partial class NewTagDialog : Window
    {
        /// <summary>
        /// Closing through the title bar leaves all four flags false.
        /// </summary>
        public bool cancelled = false;
        public bool textSelected = false;
        public bool urlSelected = false;
        public bool vcardSelected = false;
        public NewTagDialog()
        {
            InitializeComponent();

            // Makes the main window the dialog's owner.
            this.Owner = Application.Current.MainWindow;
        }

        private void AbbrechenButton_OnClick(object sender, RoutedEventArgs e)
        {
            cancelled = true;
            this.Close();
        }

        private void NewUrl_OnClick(object sender, RoutedEventArgs e)
        {
            this.urlSelected = true;
            this.Close();
        }

        private void NewText_OnClick(object sender, RoutedEventArgs e)
        {
            this.textSelected = true;
            this.Close();
        }
        private void NewVCard_OnClick(object sender, RoutedEventArgs e)
        {
            this.vcardSelected = true;
            this.Close();
        }
    }
}
