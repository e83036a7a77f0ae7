/*
 * Dialog window for choosing a MIME type from a combo box, entering content and marking it as
 * binary, either for a new tag or prefilled from an existing MimeTypeTag. After the window closes,
 * the caller reads the results with GetContent, GetMimeType and GetIsByte, and uses
 * hasToUpdateTime to tell a new tag from an edited one. Selecting a list entry copies that entry's
 * isByte flag into the field, but OK overwrites the flag from the checkbox state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using de.talnolio.Model;
using de.talnolio.Properties;

namespace de.talnolio.Creators
{
    /// <summary>
    /// Interaktionslogik für CreateMimeType.xaml
    /// </summary>
    public partial class CreateMimeType : Window
    {
        /// <summary>
        /// True only when the window is built from an existing tag; being readonly, it can be set
        /// only in a constructor.
        /// </summary>
        private readonly bool createdBefore;
        private string mimeTypeContent;
        private string mimeTypeText;
        private bool isByte = false;

        public CreateMimeType()
        {
            init();

            // The caret moves to the end and then the whole text is selected, so typing replaces
            // it.
            mimeTypeTextBox.CaretIndex = mimeTypeTextBox.Text.Length;
            mimeTypeTextBox.Focus();
            mimeTypeTextBox.Select(0, mimeTypeTextBox.Text.Length);
        }

        public CreateMimeType(MimeTypeTag tag)
        {
            init();

            // The fields are filled from the tag, so GetContent returns the tag's own content if
            // the dialog is cancelled.
            mimeTypeContent = tag.Content;
            mimeTypeText = tag.MimeType;
            isByte = tag.isByte;
            mimeTypeComboBox.Text = mimeTypeText;
            mimeTypeTextBox.Text = mimeTypeContent;
            mimeTypeTextBox.CaretIndex = mimeTypeTextBox.Text.Length;
            mimeTypeTextBox.Focus();
            mimeAsBinary.IsChecked = isByte;

            createdBefore = true;
        }
        
        private void init()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            mimeTypeComboBox.ItemsSource = MimeTypeList.GetMimeTypes();
            mimeTypeComboBox.DisplayMemberPath = "name";
            // The handler is attached after ItemsSource is set, so filling the list does not run
            // it.
            mimeTypeComboBox.SelectionChanged += MimeTypeComboBoxOnSelectionChanged;
        }

        private void MimeTypeComboBoxOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Walks the whole list and sets isByte from every entry whose name equals the selected
            // one, so with duplicate names the last match wins; with no selection the flag is
            // reset to false.
            foreach (MimeType mTypeInList in MimeTypeList.GetMimeTypes())
            {
                if (mimeTypeComboBox.SelectedItem != null)
                {
                    if (mTypeInList.name.Equals(((MimeType)mimeTypeComboBox.SelectedItem).name))
                    {
                        isByte = mTypeInList.isByte;
                    }
                }
                else
                {
                    isByte = false;
                }
            }
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The combo box text must not be empty or whitespace; otherwise a message is shown and
            // the window stays open.
            if (!string.IsNullOrWhiteSpace(this.mimeTypeComboBox.Text))
            {
                mimeTypeContent = mimeTypeTextBox.Text;
                // IsChecked is a nullable bool, and null counts as not binary.
                isByte = this.mimeAsBinary.IsChecked != null && this.mimeAsBinary.IsChecked.Value;
                Close();
            }
            else
            {
                MessageBox.Show(Properties.Resources.mimetype_noMimeTypeSelected);
            }
        }

        private void AbbrechenButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public string GetContent()
        {
            return mimeTypeContent;
        }

        public string GetMimeType()
        {
            // Reads the combo box directly rather than a stored field, so it returns the current
            // text even after cancelling.
            return this.mimeTypeComboBox.Text;
        }

        public bool GetIsByte()
        {
            return isByte;
        }

        /// <summary>
        /// True for a dialog opened for a new tag, false when editing an existing one.
        /// </summary>
        public bool hasToUpdateTime()
        {
            return !createdBefore;
        }
    }
}
