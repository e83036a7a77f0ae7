/*
 * Dialog window for composing up to five NDEF records, each given by an NDEF type, a record type
 * and a payload text. It opens either empty or prefilled from a MultiNdefTag, whose values land
 * both in the public properties and in the controls. On OK, each slot whose NDEF type combo box
 * has a selection copies its three values back into the properties, and the caller reads those
 * properties after the window closes. Cancel closes without copying, so the properties keep what
 * the constructor put there.
 */
using System.Windows;
using System.Windows.Controls;
using de.talnolio.Model;

namespace de.talnolio.Creators
{
    /// <summary>
    /// Interaktionslogik für CreateMulti.xaml
    /// </summary>
    public partial class CreateMulti : Window
    {
        /// <summary>
        /// Set only by the constructor that takes a tag; hasToUpdateTime returns its negation.
        /// </summary>
        private readonly bool createdBefore;

        /// <summary>
        /// Slot 1 values; the same three-property layout repeats for slots 2 to 5. In a new dialog
        /// they stay null unless OK copies a selected slot.
        /// </summary>
        public string NdefTypeText1 { get; set; }
        public string RecordTypeText1 { get; set; }
        public string RecordPayloadText1 { get; set; }

        public string NdefTypeText2 { get; set; }
        public string RecordTypeText2 { get; set; }
        public string RecordPayloadText2 { get; set; }

        public string NdefTypeText3 { get; set; }
        public string RecordTypeText3 { get; set; }
        public string RecordPayloadText3 { get; set; }

        public string NdefTypeText4 { get; set; }
        public string RecordTypeText4 { get; set; }
        public string RecordPayloadText4 { get; set; }

        public string NdefTypeText5 { get; set; }
        public string RecordTypeText5 { get; set; }
        public string RecordPayloadText5 { get; set; }

        public CreateMulti()
        {
            init();
        }

        public CreateMulti(MultiNdefTag tag)
        {
            // init must run first, because InitializeComponent creates the controls that are
            // written below.
            this.init();

            this.NdefTypeText1 = tag.NdefType1;
            this.RecordTypeText1 = tag.RecordType1;
            this.RecordPayloadText1 = tag.RecordPayload1;

            // The NDEF type is set through Text, not SelectedItem; recordTypeTextBox1 is a list
            // control too, since init gives it an ItemsSource.
            this.ndefTypeComboBox1.Text = this.NdefTypeText1;
            this.recordTypeTextBox1.Text = this.RecordTypeText1;
            this.payloadTypeTextBox1.Text = this.RecordPayloadText1;

            this.NdefTypeText2 = tag.NdefType2;
            this.RecordTypeText2 = tag.RecordType2;
            this.RecordPayloadText2 = tag.RecordPayload2;

            this.ndefTypeComboBox2.Text = this.NdefTypeText2;
            this.recordTypeTextBox2.Text = this.RecordTypeText2;
            this.payloadTypeTextBox2.Text = this.RecordPayloadText2;

            this.NdefTypeText3 = tag.NdefType3;
            this.RecordTypeText3 = tag.RecordType3;
            this.RecordPayloadText3 = tag.RecordPayload3;

            this.ndefTypeComboBox3.Text = this.NdefTypeText3;
            this.recordTypeTextBox3.Text = this.RecordTypeText3;
            this.payloadTypeTextBox3.Text = this.RecordPayloadText3;

            this.NdefTypeText4 = tag.NdefType4;
            this.RecordTypeText4 = tag.RecordType4;
            this.RecordPayloadText4 = tag.RecordPayload4;

            this.ndefTypeComboBox4.Text = this.NdefTypeText4;
            this.recordTypeTextBox4.Text = this.RecordTypeText4;
            this.payloadTypeTextBox4.Text = this.RecordPayloadText4;

            this.NdefTypeText5 = tag.NdefType5;
            this.RecordTypeText5 = tag.RecordType5;
            this.RecordPayloadText5 = tag.RecordPayload5;

            this.ndefTypeComboBox5.Text = this.NdefTypeText5;
            this.recordTypeTextBox5.Text = this.RecordTypeText5;
            this.payloadTypeTextBox5.Text = this.RecordPayloadText5;
        
            this.createdBefore = true;
        }
        private void init()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            // Each slot gets its own call to NdefTypeList.GetTypes and RecordTypeList.GetTypes,
            // and entries are shown by their name member.
            ndefTypeComboBox1.ItemsSource = NdefTypeList.GetTypes();
            ndefTypeComboBox1.DisplayMemberPath = "name";
            recordTypeTextBox1.ItemsSource = RecordTypeList.GetTypes();
            recordTypeTextBox1.DisplayMemberPath = "name";

            ndefTypeComboBox2.ItemsSource = NdefTypeList.GetTypes();
            ndefTypeComboBox2.DisplayMemberPath = "name";
            recordTypeTextBox2.ItemsSource = RecordTypeList.GetTypes();
            recordTypeTextBox2.DisplayMemberPath = "name";

            ndefTypeComboBox3.ItemsSource = NdefTypeList.GetTypes();
            ndefTypeComboBox3.DisplayMemberPath = "name";
            recordTypeTextBox3.ItemsSource = RecordTypeList.GetTypes();
            recordTypeTextBox3.DisplayMemberPath = "name";

            ndefTypeComboBox4.ItemsSource = NdefTypeList.GetTypes();
            ndefTypeComboBox4.DisplayMemberPath = "name";
            recordTypeTextBox4.ItemsSource = RecordTypeList.GetTypes();
            recordTypeTextBox4.DisplayMemberPath = "name";

            ndefTypeComboBox5.ItemsSource = NdefTypeList.GetTypes();
            ndefTypeComboBox5.DisplayMemberPath = "name";
            recordTypeTextBox5.ItemsSource = RecordTypeList.GetTypes();
            recordTypeTextBox5.DisplayMemberPath = "name";
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // A slot is taken only when its NDEF type combo box has a selected item; otherwise its
            // three properties keep their earlier values, which are the tag's own for an edited
            // tag and null for a new dialog.
            if (this.ndefTypeComboBox1.SelectedItem != null)
            {
                // The NDEF type is stored as the selected entry's name, while the record type and
                // payload take the controls' Text as it stands.
                this.NdefTypeText1 = ((NdefType)this.ndefTypeComboBox1.SelectedItem).name;
                this.RecordTypeText1 = this.recordTypeTextBox1.Text;
                this.RecordPayloadText1 = this.payloadTypeTextBox1.Text;
            }

            if (this.ndefTypeComboBox2.SelectedItem != null)
            {
                this.NdefTypeText2 = ((NdefType)this.ndefTypeComboBox2.SelectedItem).name;
                this.RecordTypeText2 = this.recordTypeTextBox2.Text;
                this.RecordPayloadText2 = this.payloadTypeTextBox2.Text;
            }

            if (this.ndefTypeComboBox3.SelectedItem != null)
            {
                this.NdefTypeText3 = ((NdefType)this.ndefTypeComboBox3.SelectedItem).name;
                this.RecordTypeText3 = this.recordTypeTextBox3.Text;
                this.RecordPayloadText3 = this.payloadTypeTextBox3.Text;
            }

            if (this.ndefTypeComboBox4.SelectedItem != null)
            {
                this.NdefTypeText4 = ((NdefType)this.ndefTypeComboBox4.SelectedItem).name;
                this.RecordTypeText4 = this.recordTypeTextBox4.Text;
                this.RecordPayloadText4 = this.payloadTypeTextBox4.Text;
            }

            if (this.ndefTypeComboBox5.SelectedItem != null)
            {
                this.NdefTypeText5 = ((NdefType)this.ndefTypeComboBox5.SelectedItem).name;
                this.RecordTypeText5 = this.recordTypeTextBox5.Text;
                this.RecordPayloadText5 = this.payloadTypeTextBox5.Text;
            }
            
            // Closes even when no slot has a selection, in which case every property keeps its
            // earlier value.
            Close();
        }

        private void AbbrechenButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes without reading the controls, so the properties keep their constructor
            // values.
            Close();
        }


        /// <summary>
        /// True for a new dialog, false when editing an existing tag.
        /// </summary>
        public bool hasToUpdateTime()
        {
            return !createdBefore;
        }
    }
}
