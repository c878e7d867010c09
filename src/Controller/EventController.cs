/*
 * Reads and writes rows of the Event table through SQLite and turns each result row into an Event
 * model. Every public method opens its own connection from Param.DB_CONNECTION_STRING, runs its
 * statement (Insert runs two) and disposes the connection when its using block ends, so calls
 * share no connection state. Reads pass each row through FieldsToModel, which yields null for a
 * row it cannot convert; GetAll drops such rows, while GetSingle can return that null. Insert and
 * Update store only the date part of On, so the time of day is never written.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using time_tracker.Helper;
using time_tracker.Global;
using System.Data;

namespace time_tracker.Controller
{
    public class EventController : BaseController<time_tracker.Models.Event>
    {
        public EventController() : base("`Event`")
        {

        }

        /// <summary>
        /// read all entries
        /// </summary>
        /// <param name="from">optional parameter to show only entrys from this date on</param>
        /// <param name="to">optional parameter to show only entries up til this date</param>
        /// <returns>list of Events</returns>
        public List<time_tracker.Models.Event> GetAll(DateTime from, DateTime to)
        {
            List<time_tracker.Models.Event> _list = new List<time_tracker.Models.Event>();
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                var sql = "select * from " + base.TableName + " ";
                // The date filter applies only when both bounds are later than DateTime.MinValue
                // and to is not before from; otherwise every row is returned. The bounds are
                // widened to whole days, from from's midnight inclusive up to the midnight after
                // to, exclusive. So from Monday 14:30 to Wednesday 09:00 covers all of Monday
                // through Wednesday, and rows come back newest day first.
                if (from > DateTime.MinValue && to > DateTime.MinValue && to >= from)
                {
                    var stDat = from.Date;
                    var enDat = to.Date.AddDays(1);
                    sql += " where ";
                    sql += " `On` >= " + Sqlite.DateTime2Timestamp(stDat) + " and  `On` < " + Sqlite.DateTime2Timestamp(enDat) + " ";
                }

                sql += " order by `On` desc";
                command.CommandText = sql;
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // A row whose columns fail to convert comes back as null and is left out, and
                    // reading goes on with the next row.
                    var _obj = FieldsToModel(reader);
                    if (_obj != null)
                    {
                        _list.Add(_obj);
                    }
                }
            }
            return _list;
        }

        /// <summary>
        /// read all entries
        /// </summary>
        /// <returns>list of Events</returns>
        public override List<time_tracker.Models.Event> GetAll()
        {
            // MinValue for both bounds fails the filter test in the two-argument overload, so this
            // returns every event.
            return GetAll(DateTime.MinValue, DateTime.MinValue);
        }

        /// <summary>
        /// get a single entry with the provided ID
        /// </summary>
        /// <param name="id">primary key of entry to read</param>
        /// <returns>single Event ref</returns>
        public override time_tracker.Models.Event GetSingle(int id)
        {
            time_tracker.Models.Event _obj = null;
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                command.CommandText = "select * from " + base.TableName + " where ID = " + id;
                SQLiteDataReader reader = command.ExecuteReader();
                // If several rows matched, the last one read would win. With no match, _obj stays
                // null and null is returned.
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
        /// <param name="reader">necessary db data reader containing event field resultset</param>
        /// <returns>single Event ref</returns>
        protected override time_tracker.Models.Event FieldsToModel(SQLiteDataReader reader)
        {
            time_tracker.Models.Event _ev = null;
            // Any exception while reading or converting a column is caught and turned into a null
            // result, which callers must check. Examples are a missing column or a DBNull in ID,
            // On or Category, which makes Convert.ToInt32 throw.
            try
            {
                _ev = new time_tracker.Models.Event();
                _ev.ID = Convert.ToInt32(reader["ID"]);
                _ev.On = Sqlite.Timestamp2DateTime(Convert.ToInt32(reader["On"]));
                _ev.Category = Param.getEventCategory(Convert.ToInt32(reader["Category"]));
                _ev.Note = Convert.ToString(reader["Note"]);
            }
            catch (Exception ex)
            {
                return null;
            }
            return _ev;
        }

        /// <summary>
        /// create an entry on an Event object
        /// </summary>
        /// <param name="row">object to create</param>
        /// <returns>primary key of added entry</returns>
        public override int Insert(Models.Event row)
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
                    CommandText = "insert into " + this.TableName + " (`On`, Category, Note) values (@on, @category, @note)"
                };
                // Only the date part of On is bound, so an event at 16:45 is saved with that day's
                // midnight timestamp. row.Category must not be null, because its ID is read on the
                // next line.
                command.Parameters.Add("on", DbType.Int32).Value = Sqlite.DateTime2Timestamp(row.On.Date);
                command.Parameters.Add("category", DbType.Int32).Value = row.Category.ID;
                command.Parameters.Add("note", DbType.String).Value = row.Note;
                command.ExecuteNonQuery();
                // last_insert_rowid is tracked per connection. It has to run on this same open
                // connection right after the insert to return the new row's ID.
                command.CommandText = "select last_insert_rowid()";
                id = Convert.ToInt32(command.ExecuteScalar());
            }
            return id;
        }

        /// <summary>
        /// update an entry with the values of an Event object
        /// </summary>
        /// <param name="row">row to update</param>
        /// <returns>primary key of updated object</returns>
        public override int Update(Models.Event row)
        {
            int id = -1;
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                command.CommandText = "update " +this.TableName +" set `On` = @on, Category = @category, Note = @note where ID = " + row.ID;
                command.Parameters.Add("on", DbType.Int32).Value = Sqlite.DateTime2Timestamp(row.On.Date);
                command.Parameters.Add("category", DbType.Int32).Value = row.Category.ID;
                command.Parameters.Add("note", DbType.String).Value = row.Note;
                command.ExecuteNonQuery();
                // Returns row.ID without checking how many rows ExecuteNonQuery changed, so an ID
                // that has no row gives the same result as one that was updated.
                id = row.ID;
            }
            return id;
        }


        /// <summary>
        /// delete an event entry
        /// </summary>
        /// <param name="row">the row to delete</param>
        /// <returns>0 = failure - otherwise number of delete entries</returns>
        public override int Delete(Models.Event row)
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
                // The affected-row count from ExecuteNonQuery is returned: 1 when a row with that
                // ID existed and 0 when none matched.
                i = command.ExecuteNonQuery();
            }
            return i;
        }
    }
}
