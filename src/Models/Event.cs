using System;

namespace time_tracker.Models
{
    /// <summary>
    /// An absence on one day.
    /// </summary>
    public class Event
    {
        public int ID { get; set; }
        public DateTime On { get; set; }
        public EventCategory Category { get; set; }
        public string Note { get; set; }
    }
}
