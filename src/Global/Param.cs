using System;
using System.Collections.Generic;
using System.IO;
using time_tracker.Models;

namespace time_tracker.Global
{
    /// <summary>
    /// Values the whole program shares: the database, the open tasks and the fixed lists.
    /// </summary>
    public static class Param
    {
        /// <summary>
        /// The SQLite file, in the user's application data folder.
        /// </summary>
        public static string DB_FILE = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "time_tracker", "time_tracker.sqlite");

        public static string DB_CONNECTION_STRING
        {
            get
            {
                return "Data Source=" + DB_FILE;
            }
        }

        /// <summary>
        /// The ID of the stamped project task, -1 for none.
        /// </summary>
        public static int taskId = -1;

        /// <summary>
        /// The ID of the "PC an" task that runs while the program runs, -1 for none.
        /// </summary>
        public static int pcOnOffTaskId = -1;

        /// <summary>
        /// The absence categories; StatsController counts their hours by these IDs.
        /// </summary>
        public static readonly List<EventCategory> EventCategories = new List<EventCategory>()
        {
            new EventCategory() { ID = 1, Name = "Präsenz" },
            new EventCategory() { ID = 2, Name = "Urlaub" },
            new EventCategory() { ID = 3, Name = "Krank" },
            new EventCategory() { ID = 4, Name = "Fortbildung" },
            new EventCategory() { ID = 5, Name = "Sonderurlaub" },
            new EventCategory() { ID = 6, Name = "Elternzeit" }
        };

        /// <summary>
        /// The category of an ID; any other ID throws.
        /// </summary>
        public static EventCategory getEventCategory(int id)
        {
            foreach (var category in EventCategories)
            {
                if (category.ID == id)
                {
                    return category;
                }
            }
            throw new KeyNotFoundException("Die Kategorie << " + id + " >> wurde nicht gefunden");
        }

        /// <summary>
        /// The names of the statistics groups, in the order of HelperEnums.STATS_GROUP.
        /// </summary>
        public static List<string> getStatsGroups()
        {
            return new List<string>() { "Tag", "Woche", "Monat" };
        }
    }
}
