namespace time_tracker.Models
{
    /// <summary>
    /// One line of the statistics: a day, week or month (Group as HelperEnums.STATS_GROUP) and
    /// its times in TimeSpan ticks.
    /// </summary>
    public class StatRow
    {
        public string GroupKey { get; set; }
        public int Group { get; set; }
        public long OnOffTime { get; set; }
        public long ProjectTime { get; set; }
        public long EventTime { get; set; }
    }
}
