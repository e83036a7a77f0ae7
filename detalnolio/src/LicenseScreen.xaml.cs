using System.Windows;

namespace de.talnolio
{
    /// <summary>
    /// Interaktionslogik für LicenseScreen.xaml
    /// </summary>
    public partial class LicenseScreen : Window
    {
        /// <summary>
        /// The flag is taken as the caller passes it; the dialog holds no licence data of its own.
        /// </summary>
        public LicenseScreen(bool option)
        {
            InitializeComponent();

            // The XAML's CenterOwner placement centres the dialog on this owner.
            this.Owner = Application.Current.MainWindow;
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
