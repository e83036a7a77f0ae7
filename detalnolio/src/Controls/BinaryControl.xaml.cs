/*
 * Hosts the grid of binary tags and lets the user add, edit, remove and copy them, with the list
 * held in a TagListViewModel that the constructor links to BinaryTagDataGrid before initialising
 * it. Creating and editing both go through the CreateBinary dialog: once it closes with a false
 * result, its text and label are read, and a null text leaves the list untouched. After a change
 * the tag is selected and HasChanged is set. Removing and copying are passed straight to the view
 * model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using de.talnolio.Creators;
using de.talnolio.Model;
using NLog;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interaktionslogik für BinaryControl.xaml
    /// </summary>
    public partial class BinaryControl : UserControl, ITagControl
    {
        protected static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        public TagListViewModel<BinaryTag> ViewModel { get; set; }

        public BinaryControl()
        {
            InitializeComponent();
            this.ViewModel = new TagListViewModel<BinaryTag>();
            // TagDataGrid is assigned before InitializeGridAndList, so the view model's setup call
            // already has the grid to work with.
            this.ViewModel.TagDataGrid = BinaryTagDataGrid;
            InitializeGridAndList();
        }

        public void CreateTag()
        {
            CreateBinary createBinary = new CreateBinary();
            // ShowDialog returns a nullable bool and this branch runs only when it is exactly
            // false, which is also what WPF returns when the window closes without DialogResult
            // being set.
            if (createBinary.ShowDialog() == false)
            {
                String content = createBinary.GetText();
                // A null text means there is nothing to add, so no tag is created and HasChanged
                // keeps its old value.
                if (content != null)
                {
                    BinaryTag tag = new BinaryTag(content);
                    tag.label = createBinary.getLabel();
                    ViewModel.Tags.Add(tag);
                    // The tag is appended first and then the whole list is sorted, so its final
                    // row depends on SortList rather than on the order of insertion.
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
                // The dialog is opened on the selected tag. Its content and label are written back
                // onto that same object only when the dialog hands back a non-null text.
                CreateBinary createBinary = new CreateBinary(ViewModel.SelectedTag);
                if (createBinary.ShowDialog() == false)
                {
                    String content = createBinary.GetText();
                    if (content != null)
                    {
                        ViewModel.SelectedTag.content = content;
                        ViewModel.SelectedTag.label = createBinary.getLabel();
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

        private void BinaryDataGrid_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-click with no selected row does nothing; EditTag repeats the same null
            // check.
            if (ViewModel.SelectedTag != null)
            {
                EditTag();
            }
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
            // Clears the selection on the grid itself rather than going through the view model.
            this.BinaryTagDataGrid.UnselectAll();
        }

        
    }
}
