/*
 * Edits a DNATag in a dialog. Both constructors call init and then build a fresh DNATag that
 * becomes the DataContext. The edit constructor copies the given tag's fields into it, so the
 * caller's tag is not changed by editing. OK checks the validation error count, a non-empty URL
 * and a 32-character current master key, then copies the four key boxes into dna and closes.
 * Cancel sets dna to null, so GetTag returns null.
 */
using de.talnolio.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace de.talnolio.Creators
{
    /// <summary>
    /// Interaktionslogik für CreateDna.xaml
    /// </summary>
    public partial class CreateDna : Window
    {
        private DNATag dna;

        public CreateDna()
        {
            init();
            dna = new DNATag();
            this.DataContext = dna;
            TxtUrl.Focus();
            TxtCurrentMasterKey.Focus();
            TxtNewMasterKey.Focus();
            TxtSdmMetaKey.Focus();
            TxtSdmFileKey.Focus();
        }

        /// <summary>
        /// Copies the tag field by field into a new DNATag, keeping its created value.
        /// </summary>
        public CreateDna(DNATag tag)
        {
            init();
            dna = new DNATag();
            dna.url = tag.url;
            dna.currentMasterKey = tag.currentMasterKey;
            dna.newMasterKey = tag.newMasterKey;
            dna.sdmMetaKey = tag.sdmMetaKey;
            dna.sdmFileKey = tag.sdmFileKey;
            dna.created = tag.created;

           
            TxtCurrentMasterKey.Text = tag.currentMasterKey;
            TxtNewMasterKey.Text = tag.newMasterKey;
            TxtSdmMetaKey.Text = tag.sdmMetaKey;
            TxtSdmFileKey.Text = tag.sdmFileKey;


            this.DataContext = dna;
            TxtUrl.Focus();


        }

        /// <summary>
        /// Static, so the count is shared by every CreateDna instance; init resets it to zero for
        /// each new dialog.
        /// </summary>
        public static int Errors { get; set; }

        void init()
        {
            InitializeComponent();
            Owner = App.Current.MainWindow;
            Errors = 0;
        }
        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // An empty current master key falls back to DNATag.FACTORY_MASTER_KEY, and the box
            // shows that value afterwards.
            if(TxtCurrentMasterKey.Text == "")
            {
                TxtCurrentMasterKey.Text = DNATag.FACTORY_MASTER_KEY;
            }
            // If any condition fails, the dialog stays open and shows no message.
            if (Errors == 0  && TxtUrl.Text != "" && TxtCurrentMasterKey.Text.Length ==32)
            {
                dna.currentMasterKey = TxtCurrentMasterKey.Text;
                dna.newMasterKey = TxtNewMasterKey.Text;
                dna.sdmMetaKey = TxtSdmMetaKey.Text;
                dna.sdmFileKey = TxtSdmFileKey.Text;

                Close();
            }


        }

        private void AbbrechenButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.dna = null;
            Close();
        }

        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {

            // Added and Removed events keep Errors equal to the number of validation errors
            // reported and not yet cleared.
            if (e.Action == ValidationErrorEventAction.Added)
                Errors++;
            if (e.Action == ValidationErrorEventAction.Removed)
                Errors--;
               
        }

        /// <summary>
        /// Returns null after Cancel.
        /// </summary>
        public DNATag GetTag()
        {
            return dna;
        }
    }
}
