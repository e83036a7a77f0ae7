using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using de.talnolio.Model;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Shared list logic for one tag type. TagDataGrid must be set before InitializeGridAndList.
    /// Grid indexes are used as Tags indexes, so row order must match list order.
    /// </summary>
    public class TagListViewModel<T> where T : BaseTag
    {
        public delegate void OnTagSelectedHandler(object sender, BaseTag tag);

        public bool HasChanged;
        public T SelectedTag;
        public DataGrid TagDataGrid;

        /// <summary>
        /// Raised with null after a removal, so handlers must accept a null tag.
        /// </summary>
        public event OnTagSelectedHandler TagSelectedEvent;

        public void InitializeGridAndList()
        {
            TagDataGrid.ItemsSource = Tags;
            TagDataGrid.SelectionChanged += OnTagSelected;
            Tags.ListChanged += OnListChanged;
            SortList();
            TagDataGrid.PreviewKeyUp += PreviewKeyUpHandler;
        }

        /// <summary>
        /// A cleared selection (index -1) leaves SelectedTag at its previous value.
        /// </summary>
        private void OnTagSelected(object sender, SelectionChangedEventArgs args)
        {
            var index = TagDataGrid.SelectedIndex;
            if (index < 0) return;
            var tag = Tags.ElementAt(index);
            if (tag != null)
            {
                SelectedTag = tag;
                TagSelectedEvent.Invoke(this, tag);
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs args)
        {
            TagDataGrid.ItemsSource = Tags;
        }

        /// <summary>
        /// Delete removes SelectedTag, not the row found at index. The index check only stops the
        /// key when nothing is selected.
        /// </summary>
        private void PreviewKeyUpHandler(object sender, KeyEventArgs keyEventArgs)
        {
            if (Key.Delete == keyEventArgs.Key)
            {
                var index = TagDataGrid.SelectedIndex;
                if (index < 0)
                {
                    return;
                }

                var tag = Tags.ElementAt(index);
                if (tag != null)
                {
                    TagDataGrid.UnselectAllCells();
                    RemoveTag();
                }
            }
        }

        protected static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Leaves the order unchanged.
        /// </summary>
        public void SortList()
        {
        }

        public void RemoveTag()
        {
            Tags.Remove(SelectedTag);
            TagDataGrid.ItemsSource = Tags;
            SelectedTag = null;
            TagSelectedEvent.Invoke(this, null);
            HasChanged = true;
        }

        /// <summary>
        /// Inserts a copy of the selected tag directly before it. The copy is an object of its own,
        /// so editing or removing one row leaves the other as it is.
        /// </summary>
        public void CopyTag()
        {
            Tags.Insert(Tags.IndexOf(SelectedTag), (T)SelectedTag.Copy());
            TagDataGrid.ItemsSource = Tags;
            TagDataGrid.UnselectAllCells();
            SelectTag(SelectedTag);
            HasChanged = true;
        }


        /// <summary>
        /// A tag not in Tags is ignored, and no event is raised. UpdateLayout runs after
        /// ResetBindings so the grid items reflect the reset list before they are read by index,
        /// and again after ScrollIntoView so the row scrolled to has its container. A grid that is
        /// not shown has no rows, and then no row takes the focus.
        /// </summary>
        public void SelectTag(T tag)
        {
            TagDataGrid.Focus();
            Tags.ResetBindings();
            var index = Tags.IndexOf(tag);
            if (index >= 0)
            {
                TagDataGrid.UpdateLayout();
                TagDataGrid.SelectedItem = TagDataGrid.Items[index];
                TagDataGrid.ScrollIntoView(TagDataGrid.Items[index]);
                TagDataGrid.UpdateLayout();
                var dataGridRow = (DataGridRow) TagDataGrid.ItemContainerGenerator.ContainerFromIndex(index);
                dataGridRow?.Focus();
                TagSelectedEvent.Invoke(this, tag);
            }
        }

        public BindingList<T> Tags { get; set; } = new BindingList<T>();
    }
}
