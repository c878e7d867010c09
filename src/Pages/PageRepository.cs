namespace time_tracker.Pages
{
    /// <summary>
    /// The dialog pages.
    /// </summary>
    public class PageRepository
    {
        public enum Page
        {
            Task,
            Project,
            Event,
            TaskDivide
        }
    }
}
