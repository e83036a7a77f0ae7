/*
 * Provides a form row for a company entry with three text boxes. It is filled empty, by the value
 * constructor, or later by update, and read back through three getters. Null inputs become empty
 * strings before they reach the boxes. It declares OnRemoveButtonClicked, with a private helper
 * that raises it using this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für CompanyControl.xaml
    /// </summary>
    public partial class CompanyControl : UserControl, IRemoveable
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public CompanyControl()
        {
            LOG.Trace("Init CompanyControl");
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run before the boxes are assigned, because it creates them.
        /// </summary>
        public CompanyControl(string firma, string position, string rolle)
        {
            LOG.Trace("Init CompanyControl with values.");
            InitializeComponent();
            if (firma is null)
            {
                firma = "";
            }

            if (position is null)
            {
                position = "";
            }

            if (rolle is null)
            {
                rolle = "";
            }

            firmaText.Text = firma;
            positionText.Text = position;
            roleText.Text = rolle;
        }

        public event EventHandler OnRemoveButtonClicked;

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

        /// <summary>
        /// Overwrites all three boxes using the same null-to-empty rule as the constructor. For
        /// example, update(null, "CTO", null) leaves firmaText and roleText empty and sets
        /// positionText to CTO.
        /// </summary>
        public void update(string firma, string position, string rolle)
        {
            if (firma is null)
            {
                firma = "";
            }

            if (position is null)
            {
                position = "";
            }

            if (rolle is null)
            {
                rolle = "";
            }

            firmaText.Text = firma;
            positionText.Text = position;
            roleText.Text = rolle;
        }

        public string Firma()
        {
            return firmaText.Text;
        }

        public string Position()
        {
            return positionText.Text;
        }

        public string Rolle()
        {
            return roleText.Text;
        }
    }
}
