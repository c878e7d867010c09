namespace time_tracker.Models
{
    /// <summary>
    /// A project; Active and Private are 0 or 1.
    /// </summary>
    public class Project
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int Active { get; set; }
        public int Private { get; set; }
    }
}
