using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace time_tracker.Helper
{
    /// <summary>
    /// Shows the wait cursor while the UI thread is busy.
    /// </summary>
    public static class UiServices
    {
        private static bool isBusy;

        /// <summary>
        /// Sets the wait cursor until the UI thread is idle again. On a thread without a
        /// dispatcher there is no UI, and nothing is done.
        /// </summary>
        public static void SetBusyState()
        {
            if (Dispatcher.FromThread(Thread.CurrentThread) == null)
            {
                return;
            }
            SetBusyCursor();
        }

        // Kept apart so that only a thread with a UI loads the WPF types named here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetBusyCursor()
        {
            if (isBusy)
            {
                return;
            }
            isBusy = true;
            Mouse.OverrideCursor = Cursors.Wait;
            new DispatcherTimer(TimeSpan.Zero, DispatcherPriority.ApplicationIdle, (sender, e) =>
            {
                isBusy = false;
                Mouse.OverrideCursor = null;
                ((DispatcherTimer)sender).Stop();
            }, Dispatcher.CurrentDispatcher);
        }
    }
}
