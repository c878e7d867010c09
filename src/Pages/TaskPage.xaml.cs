/*
 * The task page of the dialog window: it builds its view model from the open options, binds it as
 * DataContext, and reports its page kind and title.
 */
using System.Windows.Controls;
using time_tracker.Global;
using time_tracker.ViewModel;

namespace time_tracker.Pages
{
    /// <summary>
    /// The dialog page for die Zeit.
    /// </summary>
    public partial class TaskPage : Page, IBasePage2
    {
        private TaskPageViewModel viewModel;

        public TaskPage(DialogWindowOpenOptions options)
        {
            InitializeComponent();
            viewModel = new TaskPageViewModel(options);
            DataContext = viewModel;
        }

        public PageRepository.Page GetPage()
        {
            return PageRepository.Page.Task;
        }

        public string GetTitle()
        {
            return viewModel.Title;
        }
    }
}
