using System;
using System.Windows;
using System.Windows.Forms;

namespace de.talnolio
{
    /// <summary>
    /// Interaction logic for StartScreen.xaml
    /// </summary>
    public partial class StartScreen : Window
    {
        public StartScreen()
        {
            InitializeComponent();

            Window mainWindow = System.Windows.Application.Current.MainWindow;
            // Width and Height come from the XAML, so the splash is centred on the main window.
            // For example, Left 100, Width 900 and a splash 300 wide give 400.
            Left = mainWindow.Left + ((mainWindow.Width - Width) / 2);
            Top = mainWindow.Top + ((mainWindow.Height - Height) / 2);
        }

        private readonly Timer timer = new Timer();

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The Windows Forms timer ticks on the UI thread, so Close runs there after two
            // seconds. The handler is removed first, so each activation leaves just one.
            timer.Interval = 2000;
            timer.Tick -= new EventHandler(timer_Tick);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Dispose();
            this.Close();
        }
    }
}
