/*
 * Lists text tags in a grid through a TagListViewModel<TextTag>, which holds the list, the
 * selection and the change flag. Creating or editing opens the CreateText dialog. A new tag is
 * built from its text, and an edit writes the text into the selected tag. Either way the tag is
 * then selected in the grid and HasChanged is set. Removing, copying and initialization are passed
 * to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using de.talnolio.Creators;
using de.talnolio.Model;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interaction logic for TextControl.xaml
    /// </summary>
    public partial class TextControl : UserControl, ITagControl
    {
        public TagListViewModel<TextTag> ViewModel { get; set; }

        public TextControl()
        {
            InitializeComponent();

            ViewModel = new TagListViewModel<TextTag>();
            ViewModel.TagDataGrid = TextTagDataGrid;
            // TagDataGrid is assigned first because InitializeGridAndList binds to it and
            // subscribes to its selection and key events.
            ViewModel.InitializeGridAndList();
        }

        public void CreateTag()
        {
            var createText = new CreateText();
            // The code goes on only when the dialog returns false. Null text leaves the list
            // unchanged.
            if (createText.ShowDialog() == false)
            {
                var text = createText.GetText();
                if (text != null)
                {
                    var tag = new TextTag(text);
                    ViewModel.Tags.Add(tag);
                    ViewModel.SortList();
                    ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                    // Selects and scrolls to the new row and raises TagSelectedEvent with the new
                    // tag.
                    ViewModel.SelectTag(tag);
                    ViewModel.HasChanged = true;
                }
            }
        }

        public void EditTag()
        {
            if (ViewModel.SelectedTag != null)
            {
                var createText = new CreateText(ViewModel.SelectedTag);
                if (createText.ShowDialog() == false)
                {
                    var text = createText.GetText();
                    if (text != null)
                    {
                        ViewModel.SelectedTag.content = text;
                        // Assigning the same object back at its own index raises an ItemChanged
                        // ListChanged event on the BindingList. The view model's OnListChanged
                        // handles it by rebinding the grid.
                        ViewModel.Tags[ViewModel.Tags.IndexOf(ViewModel.SelectedTag)] = ViewModel.SelectedTag;
                        ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                        ViewModel.SelectTag(ViewModel.SelectedTag);
                        ViewModel.SelectTag(ViewModel.SelectedTag);
                        ViewModel.HasChanged = true;
                    }
                }
            }
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CreateTag();
        }

        private void EditButton_OnClick(object sender, RoutedEventArgs e)
        {
            EditTag();
        }

        private void TextDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click edits only when a tag is selected.
            if (ViewModel.SelectedTag != null) EditTag();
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
            TextTagDataGrid.UnselectAll();
        }
    }
}
