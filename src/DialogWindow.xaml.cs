using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using time_tracker.Global;
using time_tracker.Pages;

namespace time_tracker
{
    /// <summary>
    /// The modal dialog that shows one page to create, edit, copy or divide a row.
    /// </summary>
    public partial class DialogWindow : Window
    {
        public DialogWindow(DialogWindowOpenOptions options)
        {
            InitializeComponent();
            IBasePage2 page = PageRepository.CreatePage(options);
            Title = page.GetTitle();
            Content = page;
            Messenger.Default.Register<DialogWindowCloseMessage>(this, (m) => Close());
        }

        protected override void OnClosed(EventArgs e)
        {
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }
    }
}
