/*
 * Maps the page kind in a dialog's open options to a new page instance, which DialogWindow then
 * shows and takes its title from.
 */
using time_tracker.Global;

namespace time_tracker.Pages
{
    /// <summary>
    /// The dialog pages, and the page to show for a DialogWindowOpenOptions.
    /// </summary>
    public class PageRepository
    {
        /// <summary>
        /// Task is the first member and so the default value, which an options object gets when its
        /// Page is never set.
        /// </summary>
        public enum Page
        {
            Task,
            Project,
            Event,
            TaskDivide
        }

        public static IBasePage2 CreatePage(DialogWindowOpenOptions options)
        {
            switch (options.Page)
            {
                case Page.Project:
                    return new ProjectPage(options);
                case Page.Event:
                    return new EventPage(options);
                case Page.TaskDivide:
                    return new TaskDividePage(options);
                // Task and any value without its own case open the task page.
                default:
                    return new TaskPage(options);
            }
        }
    }
}
