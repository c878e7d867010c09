namespace time_tracker.Models
{
    /// <summary>
    /// The kind of an absence; the IDs are fixed in Param.
    /// </summary>
    public class EventCategory
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
