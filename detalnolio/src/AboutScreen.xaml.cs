/*
 * Builds the dialog from its XAML, makes the application's main window its owner, and closes it
 * when the close button is clicked.
 */
using System.Windows;

namespace de.talnolio
{
    /// <summary>
    /// Interaktionslogik für AboutScreen.xaml
    /// </summary>
    public partial class AboutScreen : Window
    {
        public AboutScreen()
        {
            InitializeComponent();

            this.Owner = Application.Current.MainWindow;
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
