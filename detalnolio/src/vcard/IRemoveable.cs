using System;

namespace de.talnolio.vcard
{
    /// <summary>
    /// A interface for 
    /// a removable control.
    /// </summary>
    internal interface IRemoveable
    {
        /// <summary>
        /// Triggers when 
        /// a removebutton is clicked.
        /// </summary>
        event EventHandler OnRemoveButtonClicked;
    }
}
