using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using de.talnolio.Creators;
using de.talnolio.Model;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Lists the multi ndef tags and opens the editor for them
    /// </summary>
    public partial class MultiControl : UserControl, ITagControl
    {
        public TagListViewModel<MultiNdefTag> ViewModel { get; set; }

        public MultiControl()
        {
            InitializeComponent();

            ViewModel = new TagListViewModel<MultiNdefTag>();
            // The grid in this control's XAML is also named MimeTypeDataGrid.
            ViewModel.TagDataGrid = MimeTypeDataGrid;
            InitializeGridAndList();
        }


        /// <summary>
        /// Continues only when ShowDialog returns false, and creates no tag when the first payload
        /// is null. Records 2 to 5 are copied only when their record type is non-null. Otherwise
        /// those fields keep the defaults of a new MultiNdefTag. The type is tested, not the
        /// payload, so a set type with a null payload is still copied.
        /// </summary>
        public void CreateTag()
        {
            var createViewModel = new CreateMulti();
            if (createViewModel.ShowDialog() == false)
            {
                var recordPayload = createViewModel.RecordPayloadText1;
                if (recordPayload != null)
                {
                    var tag = new MultiNdefTag();
                    tag.RecordType1 = createViewModel.RecordTypeText1; 
                    tag.NdefType1 = createViewModel.NdefTypeText1;
                    tag.RecordPayload1 = createViewModel.RecordPayloadText1;
                    if (createViewModel.RecordTypeText2 != null)
                    {
                        tag.RecordType2 = createViewModel.RecordTypeText2; 
                        tag.NdefType2 = createViewModel.NdefTypeText2;
                        tag.RecordPayload2 = createViewModel.RecordPayloadText2;
                    }
                    if (createViewModel.RecordTypeText3 != null)
                    {
                        tag.RecordType3 = createViewModel.RecordTypeText3; 
                        tag.NdefType3 = createViewModel.NdefTypeText3;
                        tag.RecordPayload3 = createViewModel.RecordPayloadText3;
                    }
                    if (createViewModel.RecordTypeText4 != null)
                    {
                        tag.RecordType4 = createViewModel.RecordTypeText4; 
                        tag.NdefType4 = createViewModel.NdefTypeText4;
                        tag.RecordPayload4 = createViewModel.RecordPayloadText4;
                    }
                    if (createViewModel.RecordTypeText5 != null)
                    {
                        tag.RecordType5 = createViewModel.RecordTypeText5; 
                        tag.NdefType5 = createViewModel.NdefTypeText5;
                        tag.RecordPayload5 = createViewModel.RecordPayloadText5;
                    }

                    ViewModel.Tags.Add(tag);
                    ViewModel.SortList();
                    ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                    ViewModel.SelectTag(tag);
                    ViewModel.HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Writes back all five records, assigning them even when null, which clears them.
        /// </summary>
        public void EditTag()
        {
            if (ViewModel.SelectedTag != null)
            {
                var createViewModel = new CreateMulti(ViewModel.SelectedTag);
                if (createViewModel.ShowDialog() == false)
                {
                    ViewModel.SelectedTag.RecordType1 = createViewModel.RecordTypeText1;
                    ViewModel.SelectedTag.NdefType1 = createViewModel.NdefTypeText1;
                    ViewModel.SelectedTag.RecordPayload1 = createViewModel.RecordPayloadText1;
                    ViewModel.SelectedTag.RecordType2 = createViewModel.RecordTypeText2;
                    ViewModel.SelectedTag.NdefType2 = createViewModel.NdefTypeText2;
                    ViewModel.SelectedTag.RecordPayload2 = createViewModel.RecordPayloadText2;
                    ViewModel.SelectedTag.RecordType3 = createViewModel.RecordTypeText3;
                    ViewModel.SelectedTag.NdefType3 = createViewModel.NdefTypeText3;
                    ViewModel.SelectedTag.RecordPayload3 = createViewModel.RecordPayloadText3;
                    ViewModel.SelectedTag.RecordType4 = createViewModel.RecordTypeText4;
                    ViewModel.SelectedTag.NdefType4 = createViewModel.NdefTypeText4;
                    ViewModel.SelectedTag.RecordPayload4 = createViewModel.RecordPayloadText4;
                    ViewModel.SelectedTag.RecordType5 = createViewModel.RecordTypeText5;
                    ViewModel.SelectedTag.NdefType5 = createViewModel.NdefTypeText5;
                    ViewModel.SelectedTag.RecordPayload5 = createViewModel.RecordPayloadText5;

                    ViewModel.SortList();
                    ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                    ViewModel.SelectTag(ViewModel.SelectedTag);
                    ViewModel.HasChanged = true;
                }
            }
        }

        private void EditButton_OnClick(object sender, RoutedEventArgs e)
        {
            EditTag();
        }

        /// <summary>
        /// A double-click with no selected tag does nothing.
        /// </summary>
        private void MimeTypeDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel.SelectedTag != null) EditTag();
        }

        private void NeuerMimeType_OnClick(object sender, RoutedEventArgs e)
        {
            CreateTag();
        }

        public void RemoveTag()
        {
            ViewModel.RemoveTag();
        }

        public void CopyTag()
        {
            ViewModel.CopyTag();
        }

        public void InitializeGridAndList()
        {
            ViewModel.InitializeGridAndList();
        }

        public void ClearSelection()
        {
            MimeTypeDataGrid.UnselectAll();
        }
    }
}
