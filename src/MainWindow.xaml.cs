using GalaSoft.MvvmLight.Messaging;
using H.NotifyIcon;
using System.ComponentModel;
using System.Windows;
using time_tracker.Global;

namespace time_tracker
{
    /// <summary>
    /// The stamp window with the tray icon. Closing only hides it; the program ends through the
    /// tray menu.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            var trayIcon = (TaskbarIcon)FindResource("TrayIcon");
            trayIcon.DataContext = DataContext;
            trayIcon.ForceCreate(false);

            Messenger.Default.Register<WindowVisibleMessage>(this, (m) =>
            {
                if (m.Visible)
                {
                    Show();
                    Activate();
                }
                else
                {
                    Hide();
                }
            });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
