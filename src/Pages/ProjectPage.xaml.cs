/*
 * The project page of the dialog window: it builds its view model from the open options, binds it
 * as DataContext, and reports its page kind and title to the window.
 */
using System.Windows.Controls;
using time_tracker.Global;
using time_tracker.ViewModel;

namespace time_tracker.Pages
{
    /// <summary>
    /// The dialog page for das Projekt.
    /// </summary>
    public partial class ProjectPage : Page, IBasePage2
    {
        private ProjectPageViewModel viewModel;

        public ProjectPage(DialogWindowOpenOptions options)
        {
            InitializeComponent();
            viewModel = new ProjectPageViewModel(options);
            DataContext = viewModel;
        }

        public PageRepository.Page GetPage()
        {
            return PageRepository.Page.Project;
        }

        public string GetTitle()
        {
            // The view model picks anlegen, bearbeiten or kopieren from the options.
            return viewModel.Title;
        }
    }
}
