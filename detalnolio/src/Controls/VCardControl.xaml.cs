/*
 * Shows VCARD tags in a grid and routes create, edit, remove and copy actions to a
 * TagListViewModel<VCardTag>. Create wraps the Profile returned by a CreateVCard dialog in a new
 * VCardTag and adds it. Edit replaces the selected tag's card in place. Both then sort, rebind the
 * grid, reselect the tag and set HasChanged, while remove, copy and list setup are left to the
 * view model.
 */
using NLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using de.talnolio.Creators;
using de.talnolio.Model;
using de.talnolio.VCardSDK;

namespace de.talnolio.Controls
{
    /// <summary>
    /// The control which displays all VCARDs. 
    /// Provides the possibility to add new VCARDS or edit existing ones.
    /// </summary>
    public partial class VCardControl : UserControl, ITagControl
    {
        protected static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        public TagListViewModel<VCardTag> ViewModel { get; set; }

        public VCardControl()
        {
            this.InitializeComponent();
            this.ViewModel = new TagListViewModel<VCardTag>();
            // The grid is assigned before InitializeGridAndList, which is called on the view model
            // directly here.
            this.ViewModel.TagDataGrid = this.VCardDataGrid;
            this.ViewModel.InitializeGridAndList();
        }

        public void CreateTag()
        {
            LOG.Debug("Creating new VCARD");
            var createVcardWnd = new Creators.CreateVCard();
            var result = createVcardWnd.ShowDialog();

            if (result == false)
            {
                VCardSDK.Profile vcard = createVcardWnd.GetVCard();
                // A null Profile means the dialog produced no card, and nothing is added.
                if (vcard != null)
                {
                    VCardTag tag = new VCardTag(vcard);
                    this.ViewModel.Tags.Add(tag);
                    this.ViewModel.SortList();
                    this.ViewModel.TagDataGrid.ItemsSource = this.ViewModel.Tags;
                    this.ViewModel.SelectTag(tag);
                    this.ViewModel.HasChanged = true;
                }
            }
        }

        public void EditTag()
        {
            if (this.ViewModel.SelectedTag != null)
            {
                var createVcardWnd = new Creators.CreateVCard(this.ViewModel.SelectedTag);
                var result = createVcardWnd.ShowDialog();
                if (result == false)
                {
                    // Unlike CreateTag, editing checks the dialog's Canceled flag instead of
                    // testing the Profile for null, so the returned card is assigned as it is.
                    if (!createVcardWnd.Canceled)
                    { 
                        VCardSDK.Profile vcard = createVcardWnd.GetVCard();
                        // The card is swapped on the existing tag object, so the instance in Tags
                        // stays the same, and the list is then sorted again.
                        this.ViewModel.SelectedTag.card = vcard;
                        this.ViewModel.SortList();
                        this.ViewModel.TagDataGrid.ItemsSource = this.ViewModel.Tags;
                        this.ViewModel.SelectTag(ViewModel.SelectedTag);
                        this.ViewModel.HasChanged = true;
                        
                    } 
                }
            }
        }

        void EditButton_OnClick(object sender, RoutedEventArgs e)
        {
            EditTag();
        }

        void VCardDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.ViewModel.SelectedTag != null)
            {
                this.EditTag();
            }
        }

        void NeueVCard_OnClick(object sender, RoutedEventArgs e)
        {
            CreateTag();
        }

        public void RemoveTag()
        {
            this.ViewModel.RemoveTag();
        }

        public void CopyTag()
        {
            this.ViewModel.CopyTag();
        }

        public void InitializeGridAndList()
        {
            this.ViewModel.InitializeGridAndList();
        }

        public void ClearSelection()
        {
            // Works on the grid directly rather than through the view model.
            this.VCardDataGrid.UnselectAll();
        }
    }
}
