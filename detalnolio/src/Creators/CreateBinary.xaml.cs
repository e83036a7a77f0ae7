using TALNOLIO_SDK_Common;
using TALNOLIO_SDK_Common.Model;
using TALNOLIO_SDK_PCSC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace de.talnolio.Creators
{
    /// <summary>
    /// Interaktionslogik für CreateBinary.xaml
    /// </summary>
    public partial class CreateBinary : Window
    {
        /// <summary>
        /// Edit dialog for binary tags. While it is open, tags read on the configured reader
        /// overwrite the content box.
        /// </summary>
        private static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();

        readonly bool createdBefore = false;
        private String text;
        private String label;
        private INfcApi sdk;
        NfcDevice device = null;

        public CreateBinary()
        {
            init();
            this.textTextBox.CaretIndex = this.textTextBox.Text.Length;
            this.textTextBox.Focus();
            this.textTextBox.Select(0, this.textTextBox.Text.Length);

        }

        public CreateBinary(Model.BinaryTag tag)
        {
            init();
            this.text = tag.content;
            this.textTextBox.Text = text;
            this.textTextBox.CaretIndex = this.textTextBox.Text.Length;
            this.textTextBox.Focus();

            this.label = tag.label;
            this.labelTextBox.Text = tag.label;
            this.createdBefore = true;
        }

        /// <summary>
        /// Only readers whose name equals the activeReader setting are monitored. If none matches,
        /// monitoring never starts and no handler is attached. With duplicate names all matches are
        /// monitored and the last becomes device. Closing the window, by OK, Cancel or otherwise,
        /// detaches the handler and stops the monitoring.
        /// </summary>
        void init()
        {
            InitializeComponent();
            Owner = App.Current.MainWindow;
            this.sdk = new NfcApiPcsc();

            var readers = sdk.GetReaders(App.UFRNANOONLINE);
            var readersToUse = new List<NfcDevice>();
            foreach (var device in readers)
            {

                if (device.ReaderName().Equals(Properties.Settings.Default.activeReader))
                {
                    this.device = device;
                    readersToUse.Add(this.device);

                }
            }

            if (this.device != null)
            {
                sdk.StartMonitoring(readersToUse);
                sdk.OnTagRead += OnTagReadHandler;
                Closed += (sender, e) =>
                {
                    sdk.OnTagRead -= OnTagReadHandler;
                    sdk.StopMonitoring(readersToUse);
                };
            }
        }

        private void AbbrechenButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Results are taken only here. Cancel keeps the constructor's values, which are null for a
        /// new tag.
        /// </summary>
        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.text = textTextBox.Text;
            this.label = labelTextBox.Text;
            this.Close();
        }

        private void ReadButton_OnClick(object sender, RoutedEventArgs e)
        {

        }

        void OnTagReadHandler(object sender, INfcApi.NfcApiEventArgs e)
        {
            // The payload is decoded as UTF-8; invalid sequences become replacement characters.
            LOG.Debug("Tag read. Type={0} UID={1}", e.Tag.Tag_Type.ChipName, e.Tag.UID);

            System.Windows.Forms.MethodInvoker updateUI = new System.Windows.Forms.MethodInvoker(delegate
            {

                this.textTextBox.Text = (Encoding.UTF8.GetString(e.Tag.Payload));
            });
            
            // Invoke runs the update on the window's dispatcher and waits until it finishes.
            this.textTextBox.Dispatcher.Invoke(updateUI);

        }

        public string GetText()
        {
            return this.text;

        }

        public string getLabel()
        {
            return this.label;
        }

        /// <summary>
        /// createdBefore is set only by the edit constructor, so this is true for new entries only.
        /// </summary>
        public bool hasToUpdateTime()
        {
            return !createdBefore;
        }
    }
}
