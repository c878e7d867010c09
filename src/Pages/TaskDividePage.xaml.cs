/*
 * The divide page of the dialog window: it builds its view model from the open options, binds it,
 * and reports its page kind and title to the window.
 */
using System.Windows.Controls;
using time_tracker.Global;
using time_tracker.ViewModel;

namespace time_tracker.Pages
{
    /// <summary>
    /// The dialog page for das Teilen einer Zeit.
    /// </summary>
    public partial class TaskDividePage : Page, IBasePage2
    {
        private TaskDividePageViewModel viewModel;

        public TaskDividePage(DialogWindowOpenOptions options)
        {
            InitializeComponent();
            viewModel = new TaskDividePageViewModel(options);
            DataContext = viewModel;
        }

        public PageRepository.Page GetPage()
        {
            return PageRepository.Page.TaskDivide;
        }

        public string GetTitle()
        {
            // The view model overrides the title, so this is always "Zeit teilen".
            return viewModel.Title;
        }
    }
}
