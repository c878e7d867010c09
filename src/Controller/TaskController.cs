/*
 * Reads and writes time entries in the SQLite task table, and each method that touches the
 * database opens its own connection from Param.DB_CONNECTION_STRING inside a using block.
 * FieldsToModel turns each result row into a Models.Task and loads the linked project through a
 * ProjectController, so GetAll and GetSingle both depend on it. Times are stored as integer
 * timestamps converted by Helper.Sqlite. An entry whose To is NULL counts as still running: Insert
 * and Update write NULL for DateTime.MinValue, GetAll leaves such rows out and CleanupTasks
 * deletes them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows;

using time_tracker.Models;
using time_tracker.Global;
using time_tracker.Helper;

namespace time_tracker.Controller
{
    public class TaskController : BaseController<Models.Task>
    {
        /// <summary>
        /// FieldsToModel uses this to turn a stored ProjectID into a Project, one lookup for each
        /// row that has a project.
        /// </summary>
        private ProjectController projectController = null;

        public TaskController() : base("`Task`")
        {
            projectController = new ProjectController();
        }

        public TaskCollection GetAll(DateTime from, DateTime to, bool onlyProjectTimes = false, bool onlyNotBookedTimes = false, Project onlyProject = null, string location = null)
        {
            TaskCollection collection = new TaskCollection();

            // A reversed range, with to earlier than from, skips the query and returns an empty
            // collection.
            if (to >= from)
            {
                DateTime dFrom = from.Date;
                // Both ends are cut to whole days and the end moves to the next midnight, so from
                // and to on the same day d select entries from d 00:00 up to d+1 00:00, covering
                // all of day d.
                DateTime dTo = to.Date.AddDays(1);

                using (SQLiteConnection connection = new SQLiteConnection())
                {
                    connection.ConnectionString = Param.DB_CONNECTION_STRING;
                    connection.Open();

                    SQLiteCommand command = new SQLiteCommand();
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    // `From` is compared with `>=`, so an entry starting exactly at midnight of the
                    // first day is returned. Entries without an end are always left out here.
                    String sql = "select * from " + TableName + " where  `From` >= " + Helper.Sqlite.DateTime2Timestamp(dFrom) + " and  `To` <= " + Helper.Sqlite.DateTime2Timestamp(dTo) + " and  `To` is not NULL ";

                    // A project with ID 0 or less adds no filter and behaves like null.
                    if( onlyProject != null && onlyProject.ID>0 )
                    {
                        sql += " and ProjectID = " + onlyProject.ID + " ";
                    }

                    // The value "Alle" acts as a wildcard, as do null and empty; any other value
                    // is bound as a parameter rather than concatenated.
                    if( !String.IsNullOrEmpty(location) && !location.Equals("Alle") )
                    {
                        sql += " and `Location` = @location ";
                        command.Parameters.Add("location", DbType.String).Value = location;
                    }

                    // Keeps only entries linked to some project, independently of onlyProject.
                    if( onlyProjectTimes )
                    {
                        sql += " and ProjectID is not NULL ";
                    }

                    if(onlyNotBookedTimes)
                    {
                        sql += " and Booked = 0 ";
                    }

                    // Newest entries come first.
                    sql += " order by `From` desc ";

                    command.CommandText = sql;
                    
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Models.Task row = FieldsToModel(reader);

                        // Rows that FieldsToModel cannot convert come back as null and are dropped
                        // silently, so the collection can be shorter than the result set.
                        if(row != null)
                        {
                            collection.Add(row);
                        }
                    }
                }
            }

            return collection;
        }

        override public Models.Task GetSingle(int id)
        {
            Models.Task row = null;

            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = Param.DB_CONNECTION_STRING;
                connection.Open();

                SQLiteCommand command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                command.CommandText = "select * from " + TableName + " where ID = " + id;

                SQLiteDataReader reader = command.ExecuteReader();
                // If no row matches, row stays null; if several rows matched, the last one read
                // would be returned.
                while (reader.Read())
                {
                    row = FieldsToModel(reader);
                }
            }

            return row;
        }

        override protected Models.Task FieldsToModel(SQLiteDataReader reader)
        {
            Models.Task row = null;

            // Any exception while reading, converting or loading the project makes the whole row
            // null instead of propagating it to the caller.
            try
            {
                row = new Models.Task();
                row.ID = Convert.ToInt32(reader["ID"]);
                row.From = Helper.Sqlite.Timestamp2DateTime(Convert.ToInt32(reader["From"]));

                // A NULL ProjectID leaves Project unset, so the entry belongs to no project.
                if (!reader["ProjectID"].Equals(DBNull.Value))
                {
                    int projectId = Convert.ToInt32(reader["ProjectID"]);
                    row.Project = projectController.GetSingle(projectId);
                }

                // A NULL To leaves To as the model initialises it; Insert and Update treat
                // DateTime.MinValue as the running state.
                if (!reader["To"].Equals(DBNull.Value))
                {
                    row.To = Helper.Sqlite.Timestamp2DateTime(Convert.ToInt32(reader["To"]));
                }

                // Convert.ToString turns a NULL column into an empty string, so Note and Location
                // are not null after a successful read.
                row.Note = Convert.ToString(reader["Note"]);
                row.Booked = Convert.ToInt32(reader["Booked"]);
                row.Location = Convert.ToString(reader["Location"]);
            } catch {
                return null;
            }

            return row;
        }

        override public int Insert(Models.Task row)
        {
            int id = -1;

            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = Param.DB_CONNECTION_STRING;
                connection.Open();

                SQLiteCommand command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                // Values are bound by name, so the order of the Parameters.Add calls below need
                // not match the column list.
                command.CommandText = "insert into " + TableName + " (`From`, `To`, ProjectID, Note, Booked, Location) values (@from, @to, @projectId, @note, @booked, @location)";

                command.Parameters.Add("from", DbType.Int32).Value = Helper.Sqlite.DateTime2Timestamp(row.From);
                // DateTime.MinValue marks an entry that has not ended yet, and it is stored as
                // NULL instead of as a timestamp.
                if (row.To != DateTime.MinValue)
                {
                    command.Parameters.Add("to", DbType.Int32).Value = Helper.Sqlite.DateTime2Timestamp(row.To);
                } else
                {
                    command.Parameters.Add("to", DbType.Int32).Value = DBNull.Value;
                }
                command.Parameters.Add("note", DbType.String).Value = row.Note;
                command.Parameters.Add("booked", DbType.Int32).Value = row.Booked;
                // A task without a project gets NULL, which GetAll's onlyProjectTimes filter later
                // excludes.
                if (row.Project == null)
                {
                    command.Parameters.Add("projectId", DbType.Int32).Value = DBNull.Value;
                }
                else
                {
                    command.Parameters.Add("projectId", DbType.Int32).Value = row.Project.ID;
                }
                command.Parameters.Add("location", DbType.String).Value = row.Location;

                command.ExecuteNonQuery();

                // last_insert_rowid is tracked per connection, so it has to run on this same
                // connection right after the insert to return the new entry's ID.
                command.CommandText = "select last_insert_rowid()";

                id = Convert.ToInt32(command.ExecuteScalar());
            }

            return id;
        }

        override public int Update(Models.Task row)
        {
            int id = -1;

            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = Param.DB_CONNECTION_STRING;
                connection.Open();

                SQLiteCommand command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                // The ID is concatenated into the statement, while every other value is bound as a
                // parameter.
                command.CommandText = "update " + TableName + " set `From` = @from, `To` = @to, ProjectID = @projectId, Note = @note, Booked = @booked, Location = @location where ID = " + row.ID;

                command.Parameters.Add("from", DbType.Int32).Value = Helper.Sqlite.DateTime2Timestamp(row.From);
                // As in Insert, an open entry with `To` equal to DateTime.MinValue is stored as NULL.
                if (row.To != DateTime.MinValue)
                {
                    command.Parameters.Add("to", DbType.Int32).Value = Helper.Sqlite.DateTime2Timestamp(row.To);
                } else
                {
                    command.Parameters.Add("to", DbType.Int32).Value = DBNull.Value;
                }
                command.Parameters.Add("note", DbType.String).Value = row.Note;
                command.Parameters.Add("booked", DbType.Int32).Value = row.Booked;
                if (row.Project == null)
                {
                    command.Parameters.Add("projectId", DbType.Int32).Value = DBNull.Value;
                }
                else
                {
                    command.Parameters.Add("projectId", DbType.Int32).Value = row.Project.ID;
                }
                command.Parameters.Add("location", DbType.String).Value = row.Location;

                command.ExecuteNonQuery();
                // Returns the row's own ID whether or not the statement matched any record.
                id = row.ID;
            }

            return id;
        }

        override public int Delete(Models.Task row)
        {
            int ret = -1;

            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = Param.DB_CONNECTION_STRING;
                connection.Open();

                SQLiteCommand command = new SQLiteCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                command.CommandText = "delete from " + TableName + " where ID = " + row.ID;

                // Returns the number of rows removed, which is 0 when no entry has this ID.
                ret = command.ExecuteNonQuery();
            }

            return ret;
        }

        /// <summary>
        /// Removes every entry that never ended, with To NULL, and returns how many were removed;
        /// any failure, including failing to open the connection, returns -1 instead of throwing.
        /// </summary>
        public int CleanupTasks()
        {
            int count = 0;

            try
            {
                using (SQLiteConnection connection = new SQLiteConnection())
                {
                    connection.ConnectionString = Param.DB_CONNECTION_STRING;
                    connection.Open();

                    count = (new SQLiteCommand
                    {
                        Connection = connection,
                        CommandType = CommandType.Text,
                        CommandText = "delete from " + TableName + " where `To` is NULL"
                    }).ExecuteNonQuery();
                }
            } catch {
                return -1;
            }

            return count;
        }

        public List<string> GetLocations()
        {
            List<String> locations = new List<string>();

            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = Param.DB_CONNECTION_STRING;
                connection.Open();

                SQLiteCommand command = new SQLiteCommand
                {
                    Connection = connection,
                    CommandType = CommandType.Text,
                    CommandText = "select distinct(`Location`) as `Location` from " + TableName + " order by `Location` "
                };

                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    String item = Convert.ToString(reader["Location"]);
                    // distinct yields at most one NULL location, which Convert.ToString turns into
                    // an empty string, so both NULL and empty locations are dropped here.
                    if( !String.IsNullOrEmpty(item))
                    {
                        locations.Add(item);
                    }
                }
            }

            return locations;
        }
    }
}
