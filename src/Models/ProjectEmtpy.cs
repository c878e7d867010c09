namespace time_tracker.Models
{
    /// <summary>
    /// The empty first entry of a project choice. Its ID 0 means no project filter.
    /// </summary>
    public class ProjectEmtpy : Project
    {
        public ProjectEmtpy()
        {
            ID = 0;
            Name = string.Empty;
        }
    }
}
