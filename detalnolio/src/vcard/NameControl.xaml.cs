/*
 * Provides a form row for a name split into five text boxes. It is created empty and filled later
 * through UpdateValues. Each getter returns the current text of its own box. The control declares
 * OnRemoveButtonClicked, with a private helper that raises it using this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für NameControl.xaml
    /// </summary>
    public partial class NameControl : UserControl, IRemoveable
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public NameControl()
        {
            LOG.Trace("Init NameControl");
            // A failure while loading the XAML is logged and thrown on, so no control is made
            // without its text boxes.
            try
            {
                InitializeComponent();
            }
            catch (Exception err)
            {
                LOG.Error(err);
                throw;
            }
        }

        public event EventHandler OnRemoveButtonClicked;

        /// <summary>
        /// Replaces each null argument with an empty string, then overwrites all five boxes, so
        /// every call resets every field. For example, UpdateValues(null, "A", null, "B", null)
        /// sets vornameText to A and nachnameText to B, and leaves praefixText, mittelnameText and
        /// suffixText empty.
        /// </summary>
        public void UpdateValues(string praefix, string vorname, string mittelname, string nachname, string suffix)
        {
            if (praefix is null)
            {
                praefix = "";
            }

            if (vorname is null)
            {
                vorname = "";
            }

            if (mittelname is null)
            {
                mittelname = "";
            }

            if (nachname is null)
            {
                nachname = "";
            }

            if (suffix is null)
            {
                suffix = "";
            }

            praefixText.Text = praefix;
            vornameText.Text = vorname;
            mittelnameText.Text = mittelname;
            nachnameText.Text = nachname;
            suffixText.Text = suffix;
        }

        /// <summary>
        /// The event is copied to a local before the null check, so a handler removed in between
        /// cannot cause a null call. The sender argument is ignored and this control is passed
        /// instead.
        /// </summary>
        private void OnRemoveButtonClickedDelegate(object sender, EventArgs e)
        {
            EventHandler handler = OnRemoveButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string Suffix()
        {
            return suffixText.Text;
        }

        public string Vorname()
        {
            return vornameText.Text;
        }

        public string Mittelname()
        {
            return mittelnameText.Text;
        }

        public string Nachname()
        {
            return nachnameText.Text;
        }

        public string Praefix()
        {
            return praefixText.Text;
        }
    }
}
