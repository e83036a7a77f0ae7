/*
 * Dialog window for entering or editing the text of a TextTag; the caller reads the text with
 * GetText after the window closes and uses hasToUpdateTime to tell a new tag from an edited one.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using de.talnolio.Model;

namespace de.talnolio.Creators
{
    /// <summary>
    /// Interaktionslogik für CreateText.xaml
    /// </summary>
    public partial class CreateText : Window
    {
        private string text;
        /// <summary>
        /// Starts as false and is set to true only by the constructor that takes a tag.
        /// </summary>
        private readonly bool createdBefore = false;

        public CreateText()
        {
            this.init();

            this.textTextBox.CaretIndex = this.textTextBox.Text.Length;
            this.textTextBox.Focus();
            // In a new dialog the whole current text is selected, so typing replaces it.
            this.textTextBox.Select(0, this.textTextBox.Text.Length);
        }

        public CreateText(TextTag tag)
        {
            this.init();

            // text is preset from the tag, so GetText returns the tag's content if the dialog is
            // cancelled; in a new dialog it stays null until OK.
            this.text = tag.content;
            this.textTextBox.Text = this.text;
            this.textTextBox.CaretIndex = this.textTextBox.Text.Length;
            this.textTextBox.Focus();
            this.createdBefore = true;
        }

        private void init()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void AbbrechenButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.text = this.textTextBox.Text;
            this.Close();
        }

        public string GetText()
        {
            return this.text;
        }

        public bool hasToUpdateTime()
        {
            return !this.createdBefore;
        }
    }
}
