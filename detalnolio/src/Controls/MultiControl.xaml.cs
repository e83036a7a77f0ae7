/*
 * Keeps a grid of multi-record NDEF tags in a TagListViewModel and edits them through the
 * CreateMulti dialog. The constructor gives the view model its grid, then InitializeGridAndList
 * binds ItemsSource and attaches the selection, list-change and Delete-key handlers. Creating and
 * editing both treat a dialog result of false as confirmation. They then call SortList (which
 * leaves the order as it is), rebind the grid, select the tag and set HasChanged. Removing and
 * copying go straight to the view model, which raises TagSelectedEvent for its subscribers.
 */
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
        /// <summary>
        /// Holds Tags, SelectedTag and HasChanged. Assigning a new instance after construction
        /// leaves the grid's handlers attached to the old one.
        /// </summary>
        public TagListViewModel<MultiNdefTag> ViewModel { get; set; }

        public MultiControl()
        {
            InitializeComponent();

            ViewModel = new TagListViewModel<MultiNdefTag>();
            // This must come before InitializeGridAndList, because that call binds and hooks
            // whichever grid is stored here.
            ViewModel.TagDataGrid = MultiTagDataGrid;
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
            var createMulti = new CreateMulti();
            if (createMulti.ShowDialog() == false)
            {
                var recordPayload = createMulti.RecordPayloadText1;
                // When this is null, nothing changes at all, and HasChanged is not set either.
                if (recordPayload != null)
                {
                    var tag = new MultiNdefTag();
                    // Record 1 is copied without any check, so its record type and NDEF type may
                    // be null.
                    tag.RecordType1 = createMulti.RecordTypeText1; 
                    tag.NdefType1 = createMulti.NdefTypeText1;
                    tag.RecordPayload1 = createMulti.RecordPayloadText1;
                    if (createMulti.RecordTypeText2 != null)
                    {
                        tag.RecordType2 = createMulti.RecordTypeText2; 
                        tag.NdefType2 = createMulti.NdefTypeText2;
                        tag.RecordPayload2 = createMulti.RecordPayloadText2;
                    }
                    if (createMulti.RecordTypeText3 != null)
                    {
                        tag.RecordType3 = createMulti.RecordTypeText3; 
                        tag.NdefType3 = createMulti.NdefTypeText3;
                        tag.RecordPayload3 = createMulti.RecordPayloadText3;
                    }
                    if (createMulti.RecordTypeText4 != null)
                    {
                        tag.RecordType4 = createMulti.RecordTypeText4; 
                        tag.NdefType4 = createMulti.NdefTypeText4;
                        tag.RecordPayload4 = createMulti.RecordPayloadText4;
                    }
                    if (createMulti.RecordTypeText5 != null)
                    {
                        tag.RecordType5 = createMulti.RecordTypeText5; 
                        tag.NdefType5 = createMulti.NdefTypeText5;
                        tag.RecordPayload5 = createMulti.RecordPayloadText5;
                    }

                    // Add raises ListChanged, whose view model handler already rebinds
                    // ItemsSource. The explicit rebind two lines below does the same again.
                    ViewModel.Tags.Add(tag);
                    ViewModel.SortList();
                    ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                    // Focuses the new row, scrolls to it and raises TagSelectedEvent with the new
                    // tag.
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
                var createMulti = new CreateMulti(ViewModel.SelectedTag);
                if (createMulti.ShowDialog() == false)
                {
                    // The fields are written into the same object held in Tags, so the grid row
                    // shows the edited values after the rebind.
                    ViewModel.SelectedTag.RecordType1 = createMulti.RecordTypeText1;
                    ViewModel.SelectedTag.NdefType1 = createMulti.NdefTypeText1;
                    ViewModel.SelectedTag.RecordPayload1 = createMulti.RecordPayloadText1;
                    ViewModel.SelectedTag.RecordType2 = createMulti.RecordTypeText2;
                    ViewModel.SelectedTag.NdefType2 = createMulti.NdefTypeText2;
                    ViewModel.SelectedTag.RecordPayload2 = createMulti.RecordPayloadText2;
                    ViewModel.SelectedTag.RecordType3 = createMulti.RecordTypeText3;
                    ViewModel.SelectedTag.NdefType3 = createMulti.NdefTypeText3;
                    ViewModel.SelectedTag.RecordPayload3 = createMulti.RecordPayloadText3;
                    ViewModel.SelectedTag.RecordType4 = createMulti.RecordTypeText4;
                    ViewModel.SelectedTag.NdefType4 = createMulti.NdefTypeText4;
                    ViewModel.SelectedTag.RecordPayload4 = createMulti.RecordPayloadText4;
                    ViewModel.SelectedTag.RecordType5 = createMulti.RecordTypeText5;
                    ViewModel.SelectedTag.NdefType5 = createMulti.NdefTypeText5;
                    ViewModel.SelectedTag.RecordPayload5 = createMulti.RecordPayloadText5;

                    ViewModel.SortList();
                    ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                    // SelectedTag still refers to the edited object, so IndexOf finds it in Tags
                    // and the same row is selected again.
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
        private void MultiTagDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel.SelectedTag != null) EditTag();
        }

        private void NeuerMultiTag_OnClick(object sender, RoutedEventArgs e)
        {
            CreateTag();
        }

        public void RemoveTag()
        {
            // Removes SelectedTag from Tags, clears it, and raises TagSelectedEvent with null.
            ViewModel.RemoveTag();
        }

        public void CopyTag()
        {
            // The copy goes in before the original, which then moves down one row and stays
            // selected. For example, with the original at index 2, the copy takes index 2 and the
            // original moves to index 3.
            ViewModel.CopyTag();
        }

        public void InitializeGridAndList()
        {
            ViewModel.InitializeGridAndList();
        }

        public void ClearSelection()
        {
            // Only the grid selection is cleared. SelectedTag keeps its value, because the view
            // model ignores a selected index of -1.
            MultiTagDataGrid.UnselectAll();
        }
    }
}
