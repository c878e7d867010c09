namespace time_tracker.Models
{
    /// <summary>
    /// One row of the Setting table.
    /// </summary>
    public class Setting
    {
        public int ID { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
