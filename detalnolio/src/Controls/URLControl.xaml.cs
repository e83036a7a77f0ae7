/*
 * Hosts a grid of URL tags and routes create, edit, remove and copy actions to a
 * TagListViewModel<URLTag>, which owns the list, the selection and the change flag. Create and
 * edit open a CreateUrl dialog and read the resulting tag. They then update the list, rebind the
 * grid, reselect the tag and set HasChanged.
 */
using de.talnolio.Creators;
using de.talnolio.Model;
using System;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interaction logic for URLControl.xaml
    /// </summary>
    public partial class URLControl : System.Windows.Controls.UserControl, ITagControl
    {
        public TagListViewModel<URLTag> ViewModel { get; set; }

        public URLControl()
        {
            this.InitializeComponent();
            ViewModel = new TagListViewModel<URLTag>();
            // The grid is handed to the view model before InitializeGridAndList runs, so
            // initialization works on this control's grid.
            ViewModel.TagDataGrid = this.URLTagDataGrid;
            InitializeGridAndList();
        }

        public void CreateTag()
        {
            var createUrlWnd = new CreateUrl();
            var result = createUrlWnd.ShowDialog();
            // The tag is read only when ShowDialog returns false; a true or null result leaves the
            // list untouched.
            if (result == false)
            {
                var urlTag = createUrlWnd.GetTag();
                // A null tag from the dialog means nothing is added.
                if (urlTag != null)
                {
                    ViewModel.Tags.Add(urlTag);
                    // The list is sorted before the grid is rebound and the new tag is selected.
                    ViewModel.SortList();
                    this.ViewModel.TagDataGrid.ItemsSource = this.ViewModel.Tags;
                    this.ViewModel.SelectTag(urlTag);
                    ViewModel.HasChanged = true;
                }
            }
        }

        public void EditTag()
        {
            if (ViewModel.SelectedTag != null)
            {
                var createUrlWnd = new CreateUrl(ViewModel.SelectedTag);
                var result = createUrlWnd.ShowDialog();
                if (result == false)
                {
                    var urlTag = createUrlWnd.GetTag();
                    if (urlTag != null)
                    {
                        // Only the url is copied onto the selected instance, so the object already
                        // in Tags keeps its identity and its other fields.
                        ViewModel.SelectedTag.url = urlTag.url;
                        ViewModel.Tags[ViewModel.Tags.IndexOf(ViewModel.SelectedTag)] = ViewModel.SelectedTag;
                        this.ViewModel.TagDataGrid.ItemsSource = this.ViewModel.Tags;
                        this.ViewModel.SelectTag(ViewModel.SelectedTag);
                        ViewModel.HasChanged = true;
                    }
                }
            }
        }

        void CreateButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            CreateTag();
        }

        void EditButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            EditTag();
        }

        void UrlDataGrid_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.ViewModel.SelectedTag != null)
            {
                this.EditTag();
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
            this.URLTagDataGrid.UnselectAll();
        }
    }
}
