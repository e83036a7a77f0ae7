/*
 * Dialog window that edits a working copy of a URLTag bound as DataContext. OK closes only while
 * no validation errors are counted and the URL box is not empty; GetTag returns the copy, or null
 * after cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using de.talnolio.Model;

namespace de.talnolio.Creators
{
    /// <summary>
    /// Interaktionslogik für CreateUrl.xaml
    /// </summary>
    public partial class CreateUrl : Window
    {
        private URLTag urlTag;
        /// <summary>
        /// Static, so it is shared by all instances; init resets it to 0 each time a window is
        /// built.
        /// </summary>
        public static int Errors { get; set; }
   
        public CreateUrl()
        {
            this.init();

            urlTag = new URLTag();
            this.DataContext = this.urlTag;
            this.TxtUrl.Focus();
        }

        public CreateUrl(URLTag tag)
        {
            this.init();

            // A new URLTag receives the url and created values, so edits made through binding do
            // not change the passed tag.
            urlTag = new URLTag();
            urlTag.url = tag.url;
            urlTag.created = tag.created;
            this.DataContext = this.urlTag;
            this.TxtUrl.Focus();
        }

        private void init()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            Errors = 0;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // If the check fails, the window stays open without a message.
            if (Errors == 0 && this.TxtUrl.Text != "")
            {
                this.Close();
            }
        }

        private void AbbrechenButton_OnClick(object sender, RoutedEventArgs e)
        {
            urlTag = null;
            this.Close();
        }

        /// <summary>
        /// Keeps Errors as the count of current validation errors, adding one for each Added event
        /// and subtracting one for each Removed event.
        /// </summary>
        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
                Errors++;
            if (e.Action == ValidationErrorEventAction.Removed)
                Errors--;
        }

        public URLTag GetTag()
        {
            return this.urlTag;
        }
    }
}
