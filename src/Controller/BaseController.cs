using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using time_tracker.Global;

namespace time_tracker.Controller
{
    /// <summary>
    /// Common base of the table controllers: the table name and the CRUD members each of them
    /// implements.
    /// </summary>
    public abstract class BaseController<T>
    {
        public BaseController(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }

        /// <summary>
        /// read all entries of the table; rows that fail conversion are skipped
        /// </summary>
        /// <returns>list of models</returns>
        public virtual List<T> GetAll()
        {
            List<T> _list = new List<T>();
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand()
                {
                    Connection = conn,
                    CommandType = CommandType.Text,
                    CommandText = "select * from " + TableName
                };
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    T _obj = FieldsToModel(reader);
                    if (_obj != null)
                    {
                        _list.Add(_obj);
                    }
                }
            }
            return _list;
        }

        public abstract T GetSingle(int id);

        protected abstract T FieldsToModel(SQLiteDataReader reader);

        public abstract int Insert(T row);

        public abstract int Update(T row);

        public abstract int Delete(T row);
    }
}
