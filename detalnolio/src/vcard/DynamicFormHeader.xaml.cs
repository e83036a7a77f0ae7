/*
 * Shows a section heading: once the XAML is loaded, the given text becomes the content of
 * headerLabel.
 */
using System.Windows.Controls;

namespace de.talnolio.vcard
{
    /// <summary>
    ///     Interaktionslogik für DynamicFormHeader.xaml
    /// </summary>
    public partial class DynamicFormHeader : UserControl
    {
        public DynamicFormHeader(string header)
        {
            InitializeComponent();
            headerLabel.Content = header;
        }
    }
}
