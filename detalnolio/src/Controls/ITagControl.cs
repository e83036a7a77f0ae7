using de.talnolio.Model;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interface for the 
    /// different TabControls.
    /// </summary>
    internal interface ITagControl
    {
        /// <summary>
        /// Creates a new Tag.
        /// </summary>
        void CreateTag();
        /// <summary>
        /// Edits the selected Tag.
        /// </summary>
        void EditTag();
        /// <summary>
        /// Removes the selected tags.
        /// </summary>
        void RemoveTag();

        /// <summary>
        /// Copies the selected tags.
        /// </summary>
        void CopyTag();
        /// <summary>
        /// Initializes the list and datagrid of the tagcontrol.
        /// </summary>
        void InitializeGridAndList();
        /// <summary>
        /// Clears the current selection.
        /// </summary>
        void ClearSelection();
    }
}
