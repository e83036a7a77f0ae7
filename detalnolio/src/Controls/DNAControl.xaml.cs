/*
 * Manages the DNA tags shown in DNATagDataGrid with the same TagListViewModel setup as the binary
 * list: the constructor links the grid to the view model and then initialises it. New and edited
 * tags come back from the CreateDna dialog as a whole DNATag, read once the dialog returns false;
 * a null tag leaves everything as it was. Editing copies url, the two master keys and the two SDM
 * keys from the returned tag onto the selected one, so the instance held by the grid stays the
 * same. Remove, copy and selection clearing go to the view model or the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using de.talnolio.Creators;
using de.talnolio.Model;
using NLog;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interaktionslogik für DNAControl.xaml
    /// </summary>
    public partial class DNAControl : UserControl, ITagControl
    {
        protected static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        public TagListViewModel<DNATag> ViewModel { get; set; }

        public DNAControl()
        {
            InitializeComponent();
            this.ViewModel = new TagListViewModel<DNATag>();
            this.ViewModel.TagDataGrid = DNATagDataGrid;
            InitializeGridAndList();
        }

        public void CreateTag()
        {
            CreateDna createDna = new CreateDna();
            // Only an exact false result is handled; a true or null result from ShowDialog leaves
            // the list unchanged.
            if (createDna.ShowDialog() == false)
            {
                // GetTag may return null, and then no tag is added and HasChanged is not set.
                DNATag tag = createDna.GetTag();
                if (tag != null)
                {
                    ViewModel.Tags.Add(tag);
                    // The new tag is sorted into place together with the rest, so it does not
                    // simply end up last.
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
                // The dialog is given the selected tag but returns a separate DNATag, whose values
                // are copied field by field below.
                CreateDna createDna = new CreateDna(ViewModel.SelectedTag);
                if (createDna.ShowDialog() == false)
                {
                    DNATag tag = createDna.GetTag();
                    if (tag != null)
                    {
                        //required because createDna needs another reference. Otherwise the referenced datatag and the object in datagrid are not the same.
                        ViewModel.SelectedTag.url = tag.url;
                        ViewModel.SelectedTag.currentMasterKey = tag.currentMasterKey;
                        ViewModel.SelectedTag.newMasterKey = tag.newMasterKey;
                        ViewModel.SelectedTag.sdmMetaKey = tag.sdmMetaKey;
                        ViewModel.SelectedTag.sdmFileKey = tag.sdmFileKey;

                        ViewModel.Tags[ViewModel.Tags.IndexOf(ViewModel.SelectedTag)] = ViewModel.SelectedTag;
                        ViewModel.TagDataGrid.ItemsSource = ViewModel.Tags;
                        ViewModel.SelectTag(ViewModel.SelectedTag);
                        ViewModel.HasChanged = true;
                    }
                }
            }
        }

        private void CreateButton_OnClick(object sender, RoutedEventArgs e)
        {
            CreateTag();
        }

        private void EditButton_OnClick(object sender, RoutedEventArgs e)
        {
            EditTag();
        }

        private void DnaDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no selection a double-click is ignored, the same check EditTag makes itself.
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
            // Works on the grid directly, so only the grid's selection is cleared here.
            this.DNATagDataGrid.UnselectAll();
        }
    }
}
