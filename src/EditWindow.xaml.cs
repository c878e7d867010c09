using System;
using System.Windows;
using time_tracker.ViewModel;

namespace time_tracker
{
    /// <summary>
    /// The edit window: times, projects, absences, statistics and settings.
    /// </summary>
    public partial class EditWindow : Window
    {
        public EditWindow()
        {
            InitializeComponent();
        }

        public void SelectTab(int index)
        {
            Tabs.SelectedIndex = index;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Ends the view model's message registrations along with the window.
            ((EditViewModel)DataContext).Cleanup();
            base.OnClosed(e);
        }
    }
}
