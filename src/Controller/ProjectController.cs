/*
 * Reads and writes rows of the Project table through SQLite. It also offers a static total of
 * tracked time per project, computed from the Task table. Each method opens and disposes its own
 * connection, so calls share no state and can be made in any order. GetAll filters on the integer
 * Active column according to a ProjectStatus value. Every read passes rows through FieldsToModel,
 * which returns null for rows it cannot convert. Insert and Update bind Name, Active and Private
 * as parameters and return the row's ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using time_tracker.Helper;
using time_tracker.Global;
using System.Data;

namespace time_tracker.Controller
{
    public class ProjectController : BaseController<time_tracker.Models.Project>
    {
        /// <summary>
        /// Selects which projects GetAll loads. Active matches Active = 1, Inactive matches Active
        /// = 0, and All adds no where clause.
        /// </summary>
        public enum ProjectStatus
        {
            Active,
            Inactive,
            All
        }

        public ProjectController() : base("`Project`")
        {

        }

        /// <summary>
        /// read all entries
        /// </summary>
        /// <returns>list of Projects</returns>
        public override List<Models.Project> GetAll()
        {
            // A plain GetAll() call binds to this override rather than to the overload with the
            // optional parameter, because C# prefers a candidate that needs no default arguments.
            // Both return only active projects.
            return GetAll(ProjectStatus.Active);
        }

        /// <summary>
        /// read selected entries
        /// </summary>
        /// <param name="status">specified which projects should be loaded</param>
        /// <returns>list of Projects</returns>
        public List<time_tracker.Models.Project> GetAll(ProjectStatus status = ProjectStatus.Active)
        {
            List<time_tracker.Models.Project> _list = new List<time_tracker.Models.Project>();
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand()
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };
                string sql = "select * from " + TableName + " ";
                // Only the values 1 and 0 are matched. A project whose Active column holds any
                // other number therefore shows up only under ProjectStatus.All.
                if(status == ProjectStatus.Active)
                {
                    sql += " where Active = 1";
                }
                else if(status == ProjectStatus.Inactive)
                {
                    sql += " where Active = 0";
                }
                sql += " order by Name";
                command.CommandText = sql;
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Rows that fail conversion come back as null and are skipped, so the list
                    // holds only fully read projects.
                    var _obj = this.FieldsToModel(reader);
                    if (_obj != null)
                    {
                        _list.Add(_obj);
                    }
                }
            }
            return _list;
        }

        /// <summary>
        /// get single projects with the provided ID
        /// </summary>
        /// <param name="id">primary key of entry to read</param>
        /// <returns>single Project ref</returns>
        public override time_tracker.Models.Project GetSingle(int id)
        {
            time_tracker.Models.Project _obj = null;
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                command.CommandText = "select * from " + base.TableName + " where ID = " + id;
                SQLiteDataReader reader = command.ExecuteReader();
                // If several rows matched, the last one read would win. With no match, null is
                // returned.
                while (reader.Read())
                {
                    _obj = this.FieldsToModel(reader);
                }
            }
            return _obj;
        }

        /// <summary>
        /// transforms reader results to model object
        /// </summary>
        /// <param name="reader">necessary db data reader containing project field resultset</param>
        /// <returns>single Project ref</returns>
        protected override time_tracker.Models.Project FieldsToModel(SQLiteDataReader reader)
        {
            time_tracker.Models.Project project = null;
            // Active and Private are kept as raw integers. A DBNull or non-numeric value in ID,
            // Active or Private makes Convert throw, and the catch turns the whole row into null.
            try
            {
                project = new time_tracker.Models.Project();
                project.ID = Convert.ToInt32(reader["ID"]);
                project.Name = Convert.ToString(reader["Name"]);
                project.Active = Convert.ToInt32(reader["Active"]);
                project.Private = Convert.ToInt32(reader["Private"]);
            }
            catch (Exception ex)
            {
                return null;
            }
            return project;
        }

        /// <summary>
        /// create an entry on an Project object
        /// </summary>
        /// <param name="row">object to create</param>
        /// <returns>primary key of added entry</returns>
        public override int Insert(Models.Project row)
        {
            int id = -1;
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand()
                {
                    Connection = conn,
                    CommandType = CommandType.Text,
                    CommandText = "insert into " + this.TableName + " (`Name`, Active, Private) values (@name, @active, @private)"
                };
                command.Parameters.Add("name", DbType.String).Value = row.Name;
                command.Parameters.Add("active", DbType.Int32).Value = row.Active;
                command.Parameters.Add("private", DbType.Int32).Value = row.Private;
                command.ExecuteNonQuery();
                // last_insert_rowid is per connection, so it must run on this still-open
                // connection straight after the insert to yield the new project's ID.
                command.CommandText = "select last_insert_rowid()";
                id = Convert.ToInt32(command.ExecuteScalar());
            }
            return id;
        }

        /// <summary>
        /// update an entry with the values of an Project object
        /// </summary>
        /// <param name="row">row to update</param>
        /// <returns>primary key of updated object</returns>
        public override int Update(Models.Project row)
        {
            int id = -1;
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                command.CommandText = "update " + this.TableName + " set `Name` = @name, Active = @active, Private = @private where ID = " + row.ID;
                command.Parameters.Add("name", DbType.String).Value = row.Name;
                command.Parameters.Add("active", DbType.Int32).Value = row.Active;
                command.Parameters.Add("private", DbType.Int32).Value = row.Private;
                command.ExecuteNonQuery();
                // Returns row.ID whether or not a row with that ID existed; the count from
                // ExecuteNonQuery is not used.
                id = row.ID;
            }
            return id;
        }
        
        /// <summary>
        /// delete project entry
        /// </summary>
        /// <param name="row">the row to delete</param>
        /// <returns>0 = failure - otherwise number of delete entries</returns>
        public override int Delete(Models.Project row)
        {
            int i = -1;
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                command.CommandText = "delete from " + base.TableName + " where ID = " + row.ID;
                // Returns the affected-row count: 1 for an existing ID and 0 when nothing matched.
                i = command.ExecuteNonQuery();
            }
            return i;
        }

        /// <summary>
        /// Adds up To minus From, in ticks, for each Task row with this ProjectID whose To is set.
        /// Tasks still open, with To NULL, are left out. One hour is 36,000,000,000 ticks, so two
        /// finished one-hour tasks give 72,000,000,000, and no matching rows give 0. A row whose To
        /// lies before its From lowers the total.
        /// </summary>
        public static long getTotalProjectTime(int id)
        {
            long stamp = 0;
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand()
                {
                    Connection = conn,
                    CommandType = CommandType.Text,
                    CommandText = "select * from Task where ProjectID = " + id + " and `To` is not NULL"
                };

                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Both timestamps are converted to 32-bit integers first, so a stored value
                    // outside the Int32 range makes Convert.ToInt32 throw OverflowException.
                    var from = Sqlite.Timestamp2DateTime(Convert.ToInt32(reader["From"]));
                    var to = Sqlite.Timestamp2DateTime(Convert.ToInt32(reader["To"]));
                    var dt = to - from;
                    stamp += dt.Ticks;
                }
            }
            return stamp;
        }
    }
}
