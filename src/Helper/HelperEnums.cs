namespace time_tracker.Helper
{
    public static class HelperEnums
    {
        /// <summary>
        /// The statistics groups, in the order of Param.getStatsGroups.
        /// </summary>
        public enum STATS_GROUP
        {
            DAILY = 0,
            WEEKLY = 1,
            MONTHLY = 2
        }
    }
}
