/*
 * Shows one NFC reader as a card with its name and a picture, and switches it between a selected
 * and an unselected look. The constructor needs a device: it reads the reader name into
 * hardwareName and loads an image whose relative path is built from the reader type's Shortname. A
 * failed image load is only logged, so the card still appears without a picture. select and
 * unselect change the border colour, the button text and the check mark, and GetDevice returns the
 * device the card was built for.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using de.talnolio.Model;
using TALNOLIO_SDK_Common.Model;
using NLog;

namespace de.talnolio.Controls
{
    /// <summary>
    /// Interaktionslogik für HardwareControl.xaml
    /// </summary>
    public partial class HardwareControl : UserControl
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private readonly NfcDevice device;

        public HardwareControl(NfcDevice device)
        {
            LOG.Debug("Initialize HardwareControl");

            InitializeComponent();
            // InitializeComponent and this assignment run before the null check, so a null device
            // still throws, but only after the XAML has loaded.
            this.device = device;

            if (device == null)
            {
                throw new NullReferenceException("device is null");
            }

            hardwareName.Text = device.ReaderName();
            
            //load Image
            try
            {
                // A Shortname of X gives the path /images/X.jpg; the try also covers a failure in
                // ReaderType or Shortname, not only a missing file.
                Uri uri = new Uri("/images/" + device.ReaderType().Shortname + ".jpg", UriKind.Relative);
                Image.Source = new BitmapImage(uri);
            }
            catch (Exception e)
            {
                LOG.Error("Error getting image for NFC Reader", e);
            }
        }

        public NfcDevice GetDevice()
        {
            return device;
        }

        public void select()
        {
            Border.BorderBrush = (SolidColorBrush) new BrushConverter().ConvertFrom("#4C9943");
            // Both states use the same 2-unit border, so switching changes the colour but not the
            // layout.
            Border.BorderThickness = new Thickness(2d, 2d, 2d, 2d);
            selectHardware.Content = Properties.Resources.hardwarecontrol_inUse;
            selectedCheck.Visibility = Visibility.Visible;
        }

        public void unselect()
        {
            Border.BorderBrush = Brushes.Gray;
            Border.BorderThickness = new Thickness(2d, 2d, 2d, 2d);
            selectHardware.Content = Properties.Resources.hardwarecontrol_select;
            // Hidden, not Collapsed, keeps the check mark's space reserved, so the card does not
            // change size when it is unselected.
            selectedCheck.Visibility = Visibility.Hidden;
        }
    }
}
