using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using time_tracker.Global;

namespace time_tracker.Helper
{
    /// <summary>
    /// Date conversion for the integer columns, and the creation of the database file.
    /// </summary>
    public static class Sqlite
    {
        // Times are stored as seconds since this date, without any time zone shift, so a local
        // date and time comes back exactly as it was stored.
        private static readonly DateTime EPOCH = new DateTime(1970, 1, 1);

        private const string SCHEMA =
            "create table `Task` (ID integer primary key autoincrement, `From` integer not null, `To` integer, ProjectID integer, Note text, Booked integer not null default 0, `Location` text);" +
            "create table `Project` (ID integer primary key autoincrement, `Name` text not null, Active integer not null default 1, Private integer not null default 0);" +
            "create table `Event` (ID integer primary key autoincrement, `On` integer not null, Category integer not null, Note text);" +
            "create table Setting (ID integer primary key autoincrement, `Key` text not null, `Value` text);";

        public static int DateTime2Timestamp(DateTime dateTime)
        {
            return (int)(dateTime - EPOCH).TotalSeconds;
        }

        public static DateTime Timestamp2DateTime(int timestamp)
        {
            return EPOCH.AddSeconds(timestamp);
        }

        /// <summary>
        /// Creates the database file with its tables when the file does not exist yet.
        /// </summary>
        public static void CreateDatabase()
        {
            if (File.Exists(Param.DB_FILE))
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Param.DB_FILE)));
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand()
                {
                    Connection = conn,
                    CommandType = CommandType.Text,
                    CommandText = SCHEMA
                };
                command.ExecuteNonQuery();
            }
        }
    }
}
