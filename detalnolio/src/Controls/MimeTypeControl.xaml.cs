/*
 * Lists MIME-type tags in a grid, with a TagListViewModel<MimeTypeTag> holding the list, the
 * selection and the change flag. Creating or editing a tag opens the CreateMimeType dialog and
 * copies its content, MIME type and byte flag into the tag. The view model then re-sorts, rebinds,
 * selects the tag and sets HasChanged. Removing, copying and initialization are passed straight to
 * the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using de.talnolio.Creators;
using de.talnolio.Model;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interaction logic for MimeTypeControl.xaml
    /// </summary>
    public partial class MimeTypeControl : UserControl, ITagControl
    {
        public TagListViewModel<MimeTypeTag> ViewModel { get; set; }

        public MimeTypeControl()
        {
            InitializeComponent();

            // TagDataGrid must be set before InitializeGridAndList, which binds the grid and
            // subscribes to its events.
            ViewModel = new TagListViewModel<MimeTypeTag>();
            ViewModel.TagDataGrid = MimeTypeDataGrid;
            InitializeGridAndList();
        }


        public void CreateTag()
        {
            var createMimeType = new CreateMimeType();
            // The code goes on only when the dialog returns false. Null content means no tag is
            // added.
            if (createMimeType.ShowDialog() == false)
            {
                var content = createMimeType.GetContent();
                if (content != null)
                {
                    var mimeType = createMimeType.GetMimeType();

                    var tag = new MimeTypeTag();
                    tag.Content = content;
                    tag.MimeType = mimeType;
                    tag.isByte = createMimeType.GetIsByte();

                    // After rebinding, SelectTag resets the bindings, selects and scrolls to the
                    // new row, and raises TagSelectedEvent.
                    ViewModel.Tags.Add(tag);
                    ViewModel.SortList();
                    ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                    ViewModel.SelectTag(tag);
                    ViewModel.HasChanged = true;
                }
            }
        }

        public void EditTag()
        {
            if (ViewModel.SelectedTag != null)
            {
                // The dialog opens with the selected tag. Its values are then written into that
                // same object, so the row keeps its place in the list.
                var createMimeType = new CreateMimeType(ViewModel.SelectedTag);
                if (createMimeType.ShowDialog() == false)
                {
                    ViewModel.SelectedTag.Content = createMimeType.GetContent();
                    ViewModel.SelectedTag.MimeType = createMimeType.GetMimeType();
                    ViewModel.SelectedTag.isByte = createMimeType.GetIsByte();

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

        private void MimeTypeDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click does nothing when no tag is selected.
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
