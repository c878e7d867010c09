using System;

namespace time_tracker.Models
{
    /// <summary>
    /// A stamped time. To is DateTime.MinValue while the task is still running; a task without a
    /// project is attendance ("PC an").
    /// </summary>
    public class Task
    {
        public int ID { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public Project Project { get; set; }
        public string Note { get; set; }
        public int Booked { get; set; }
        public string Location { get; set; }
    }
}
