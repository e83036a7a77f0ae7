/*
 * Window whose button restarts the running executable through the shell's "runas" verb, passing
 * App.registerAppLink as its argument. It then kills the current process. If the elevated start
 * fails, the exception is only logged and this window stays open.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;

namespace de.talnolio
{
    /// <summary>
    /// Interaktionslogik für AppLinkScreen.xaml
    /// </summary>
    public partial class AppLinkScreen : Window
    {

        private static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();

        public AppLinkScreen()
        {
            InitializeComponent();
        }
        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            string filename = Process.GetCurrentProcess().MainModule.FileName;
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(filename);
                info.UseShellExecute = true;
                // With UseShellExecute, "runas" raises an elevation prompt. Declining it makes
                // Process.Start throw before Kill is reached.
                info.Verb = "runas";
                info.Arguments = App.registerAppLink;

                Process.Start(info);

                //schließe die Anwendung
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                LOG.Debug("Adminrechte wurden nicht bestätigt. ",ex);
            }
        }
    }
}
