using System.Windows;

namespace de.talnolio
{
    /// <summary>
    /// Shown once, on the first start. The main window is still being built then and not shown
    /// yet, so it cannot be the owner; the dialog is centred on the screen instead.
    /// </summary>
    public partial class FirstStart : Window
    {
        public FirstStart()
        {
            InitializeComponent();

            // Only the business edition has the extra features the business text tells of.
            if (App.Mode == App.AppMode.BUSINESS)
            {
                Business.Visibility = Visibility.Visible;
            }
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
