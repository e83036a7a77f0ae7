/*
 * Sets the application up at startup and keeps it to one running instance. A named mutex marks the
 * first instance. A later start forwards its command-line arguments over a named pipe and shuts
 * down. The first instance switches the theme when Mode is not PUBLIC. It then scans its arguments
 * to fill ProjArg and, for protocol links, Parameters.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;
using ControlzEx.Theming;
using System.Web;
using TALNOLIO_SDK_Common.Model;

namespace de.talnolio
{
    /// <summary>
    /// Interaktionslogik für App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Empty when no argument matches. Each matching argument overwrites it, so the last match
        /// wins.
        /// </summary>
        public static string ProjArg;
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public enum AppMode { PUBLIC, BUSINESS, INTERNAL, INTERNAL_MACHINE };

        /// <summary>
        /// Any value other than PUBLIC switches the theme to "Light.Steel" during startup.
        /// </summary>
        public static AppMode Mode = AppMode.PUBLIC;
        
        public static readonly string protocolName = "nfc21tools";
        public static readonly int REMOVECOLON = 1;
        public static readonly string MUTEX_NAME = "nfc21tool-mutex";
        public static readonly string PIPE_NAME = "nfc21tool-args-pipe";
        public static readonly string PROJECT_FN = "nfcproj";
        public static List<NfcDevice> allDevices = new List<NfcDevice>();

        /// <summary>
        /// Stays null unless an argument contains protocolName. It is rebuilt for each such
        /// argument.
        /// </summary>
        public static List<String> Parameters;
        /// <summary>
        /// Kept in a static field so the owned mutex stays referenced while the application runs.
        /// </summary>
        private static Mutex instanceMutex;

        public static readonly bool UFRNANOONLINE = false;

        public static readonly string registerAppLink = "registerAppLink";

        protected override void OnStartup(StartupEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // A second start hands its arguments to the running instance's pipe, one per line, and
            // ends without a window. The first instance holds the mutex while it runs.
            instanceMutex = new Mutex(true, MUTEX_NAME, out bool firstInstance);
            if (!firstInstance)
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", PIPE_NAME, PipeDirection.InOut, PipeOptions.CurrentUserOnly))
                using (StreamWriter writer = new StreamWriter(client))
                {
                    // Waits up to 5000 ms for the running instance's pipe server and throws a
                    // TimeoutException if none accepts.
                    client.Connect(5000);
                    foreach (string arg in e.Args)
                    {
                        writer.WriteLine(arg);
                    }
                }
                // Clearing StartupUri keeps WPF from opening a startup window for this forwarding
                // instance.
                StartupUri = null;
                Shutdown();
                return;
            }
         
            if (App.Mode == AppMode.PUBLIC)
            {
            }
            else
            {
                ThemeManager.Current.ChangeTheme(Application.Current, "Light.Steel");
            }


            LOG.Debug("Program arguments");
            ProjArg = "";
            foreach (string arg in e.Args)
            {
                LOG.Debug(arg);

                // These are substring tests, checked in order. An argument containing both
                // PROJECT_FN and protocolName counts as a project argument, and its parameters are
                // never parsed.
                if (arg.Contains(PROJECT_FN))
                {
                    ProjArg = arg;
                    continue;
                }

                if (arg.Contains(registerAppLink))
                {
                    ProjArg = arg;
                    continue;
                }

                if (arg.Contains(protocolName))
                {
                    ProjArg = protocolName;
                    // Assumes the scheme and one colon lead the argument: "nfc21tools:a=1&b=2"
                    // loses 10+1 chars, leaving "a=1&b=2". "nfc21tools" alone leaves "".
                    string cleanedArg = arg.Remove(0, Math.Min(arg.Length, protocolName.Length+REMOVECOLON));
                    // For example, "a=1&b=2" splits into "a=1" and "b=2". An empty remainder
                    // yields one empty entry.
                    string[] paramArr = cleanedArg.Split("&");
                    Parameters = new List<string>();
                    foreach (var param in paramArr)
                    {
                        // UrlDecode turns "%20" and "+" into spaces, so "name=a%20b" is stored as
                        // "name=a b".
                        Parameters.Add(HttpUtility.UrlDecode(param));
                    }
                }
            }

            base.OnStartup(e);
        }

        /// <summary>
        /// Shows the full exception text, including its stack trace, in a message box.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.ExceptionObject.ToString());
        }
    }
}
