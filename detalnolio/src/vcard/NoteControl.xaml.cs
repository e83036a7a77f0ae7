/*
 * Provides a form row for a free-text note. It is created empty by init, filled through
 * UpdateValues, and Notiz returns the current text. A remove click raises OnRemoveButtonClicked
 * with this control as sender and null event data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für NoteControl.xaml
    /// </summary>
    public partial class NoteControl : UserControl, IRemoveable
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public NoteControl()
        {
            LOG.Trace("Init NoteControl");
            init();
        }

        public event EventHandler OnRemoveButtonClicked;

        /// <summary>
        /// Assigns the text as given, replacing whatever the box held.
        /// </summary>
        public void UpdateValues(string note)
        {
            notizText.Text = note;
        }

        /// <summary>
        /// The event is copied to a local first, so a handler removed between the check and the
        /// call cannot cause a null call.
        /// </summary>
        private void OnRemoveButtonClickedDelegate(object sender, EventArgs e)
        {
            EventHandler handler = OnRemoveButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string Notiz()
        {
            return notizText.Text;
        }

        public void init()
        {
            InitializeComponent();
        }

        private void RemoveControlButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnRemoveButtonClickedDelegate(this, null);
        }

        private void notizText_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
