/*
 * Shows one button labelled with the given text. A click raises ButtonClickedEvent, passing this
 * control as the only argument.
 */
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für DynamicFormElementCreator.xaml
    /// </summary>
    public partial class DynamicFormElementCreator : UserControl
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public delegate void ButtonClicked(object sender);

        /// <summary>
        /// The label becomes the button content only after InitializeComponent has created the
        /// button.
        /// </summary>
        public DynamicFormElementCreator(string label)
        {
            InitializeComponent();
            Button.Content = label;
        }


        public event ButtonClicked ButtonClickedEvent;

        private void NewControlButton_OnClick(object sender, RoutedEventArgs e)
        {
            ButtonClickedEvent(this);
        }
    }
}
