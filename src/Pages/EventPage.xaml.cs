/*
 * The absence page of the dialog window: it builds its view model from the options the dialog was
 * opened with, binds it, and reports its page kind and title to the window.
 */
using System.Windows.Controls;
using time_tracker.Global;
using time_tracker.ViewModel;

namespace time_tracker.Pages
{
    /// <summary>
    /// The dialog page for die Abwesenheit.
    /// </summary>
    public partial class EventPage : Page, IBasePage2
    {
        private EventPageViewModel viewModel;

        public EventPage(DialogWindowOpenOptions options)
        {
            InitializeComponent();
            viewModel = new EventPageViewModel(options);
            DataContext = viewModel;
        }

        public PageRepository.Page GetPage()
        {
            return PageRepository.Page.Event;
        }

        public string GetTitle()
        {
            // The view model picks anlegen, bearbeiten or kopieren from the options.
            return viewModel.Title;
        }
    }
}
