using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Threading;
using time_tracker.Controller;
using time_tracker.Global;
using time_tracker.Helper;

namespace time_tracker
{
    /// <summary>
    /// The start: creates the database, stamps "PC an" for as long as the program runs, and opens
    /// and closes the windows and dialogs on the view models' messages.
    /// </summary>
    public partial class App : Application
    {
        private TaskController taskController;
        private EditWindow editWindow;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Sqlite.CreateDatabase();
            taskController = new TaskController();
            // Tasks left open by an earlier run that did not end cleanly are dropped.
            taskController.CleanupTasks();
            Param.pcOnOffTaskId = taskController.Insert(new Models.Task() { From = DateTime.Now });

            Messenger.Default.Register<AppCloseMessage>(this, (m) => Shutdown());
            Messenger.Default.Register<OpenEditWindowMessage>(this, (m) => OpenEditWindow(m.SelectedIndex));
            Messenger.Default.Register<EditWindowCloseMessage>(this, (m) => editWindow?.Close());
            Messenger.Default.Register<DialogWindowOpenMessage>(this, (m) => new DialogWindow(m.Options) { Owner = editWindow }.ShowDialog());

            var mainWindow = new MainWindow();
            if (new SettingController().getBoolParameter(SettingController.OPEN_AT_START))
            {
                mainWindow.Show();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            var task = taskController.GetSingle(Param.pcOnOffTaskId);
            task.To = DateTime.Now;
            taskController.Update(task);
            base.OnExit(e);
        }

        private void OpenEditWindow(int selectedIndex)
        {
            if (editWindow == null)
            {
                editWindow = new EditWindow();
                editWindow.Closed += (sender, e) => editWindow = null;
            }
            editWindow.SelectTab(selectedIndex);
            editWindow.Show();
            editWindow.Activate();
        }

        /// <summary>
        /// An error that reaches the dispatcher is shown to the user, and the program goes on.
        /// MVVM Light's commands call through reflection, so the message is the innermost one.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.GetBaseException().Message, "Time-Tracker", MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
        }
    }
}
