/*
 * Stores application settings as key/value strings in the Setting table and converts them to and
 * from string, int and bool. Every read goes through getEinstellung. When a key has no row yet, it
 * inserts the value from defaultValues and returns it, so a known key never has to be created
 * beforehand. Writes call getEinstellung first for the same reason, then update the row by key. A
 * key with neither a row nor a default makes getEinstellung throw KeyNotFoundException, which
 * reaches the caller of any public getter or setter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using time_tracker.Global;
using time_tracker.Models;

namespace time_tracker.Controller
{
    public class SettingController
    {
        /// <summary>
        /// These strings are the values stored in the Key column. StatsController reads LUNCH_TIME
        /// and DAILY_WORKING_TIME as whole hours.
        /// </summary>
        public const string LUNCH_TIME = "LUNCH_TIME";
        public const string DAILY_WORKING_TIME = "DAILY_WORKING_TIME";
        public const string OPEN_AT_START = "OPEN_AT_START";
        public const string TASK_SHOW_LOCATION = "TASK_SHOW_LOCATION";

        /// <summary>
        /// A default is written to the table the first time its key is read. Changing a value here
        /// therefore affects only databases that have no row for that key yet.
        /// </summary>
        private Dictionary<string, string> defaultValues = new Dictionary<string, string>()
        {
            { LUNCH_TIME, "1" }, // Mittagessenspause = 1
            { DAILY_WORKING_TIME, "8" }, // Tägliche Arbeitszeit = 8
            { OPEN_AT_START, "0" }, // No Autostart
            { TASK_SHOW_LOCATION, "1" } // Standard
        };

        /// <summary>
        /// read setting value
        /// </summary>
        /// <param name="parameter">defined setting key</param>
        /// <returns>Einstellung Object</returns>
        private time_tracker.Models.Setting getEinstellung(string parameter)
        {
            time_tracker.Models.Setting setting = null;

            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = Param.DB_CONNECTION_STRING;
                conn.Open();
                SQLiteCommand command = new SQLiteCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                command.CommandText = "select * from Setting where `Key` = @key";
                command.Parameters.Add("key", DbType.String).Value = parameter;
                SQLiteDataReader reader = command.ExecuteReader();

                // If several rows share the key, the loop keeps the last one read.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        setting = new time_tracker.Models.Setting();
                        setting.ID = Convert.ToInt32(reader["ID"]);
                        setting.Key = Convert.ToString(reader["Key"]);
                        setting.Value = Convert.ToString(reader["Value"]);
                    }
                }
                else
                {
                    // The reader is closed and the parameters are cleared because the same command
                    // is reused for the insert, which adds @key again.
                    reader.Close();
                    command.Parameters.Clear();
                    foreach(var item in defaultValues)
                    {
                        if(item.Key == parameter)
                        {
                            var setting2 = new time_tracker.Models.Setting();
                            setting2.Key = parameter;
                            setting2.Value = item.Value;
                            command.CommandText = "insert into Setting (`Key`, `Value`) values (@key, @value)";
                            command.Parameters.Add("key", DbType.String).Value = setting2.Key;
                            command.Parameters.Add("value", DbType.String).Value = setting2.Value;
                            command.ExecuteNonQuery();
                            setting = setting2;
                            // The returned default's ID is left unset because the new row ID is
                            // not read back. The callers here only use Key and Value.
                            return setting;
                        }
                    }
                    throw new KeyNotFoundException("Die Einstellung << " + parameter + " >> wurde nicht gefunden");
                }
            }
            return setting;
        }

        /// <summary>
        /// set a new setting value
        /// </summary>
        /// <param name="parameter">setting key</param>
        /// <param name="stringWert">new value formatted as string</param>
        private void setEinstellung(string parameter, string stringWert)
        {
            // This read first makes sure a row exists, inserting the default if needed, so for a
            // known key the update below always finds a row to change.
            var setting = getEinstellung(parameter);
            if(setting != null)
            {
                setting.Value = stringWert;
                using (SQLiteConnection conn = new SQLiteConnection())
                {
                    conn.ConnectionString = Param.DB_CONNECTION_STRING;
                    conn.Open();
                    SQLiteCommand command = new SQLiteCommand();
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    command.CommandText = "update Setting set Value = @value where `Key` = @key";
                    command.Parameters.Add("value", DbType.String).Value = setting.Value;
                    command.Parameters.Add("key", DbType.String).Value = setting.Key;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// get setting value as string
        /// </summary>
        /// <param name="parameter">setting key</param>
        /// <returns>setting value</returns>
        public string getStringParameter(string parameter)
        {
            var setting = getEinstellung(parameter);
            if(setting != null)
            {
                return setting.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// get setting value as integer
        /// </summary>
        /// <param name="parameter">setting key</param>
        /// <returns>setting value or -1 on failure</returns>
        public int getIntParameter(string parameter)
        {
            var setting = getEinstellung(parameter);
            if (setting != null)
            {
                // A stored value that is not an integer makes Convert.ToInt32 throw
                // FormatException, and it is not caught here.
                return Convert.ToInt32(setting.Value);
            }
            return -1;
        }

        /// <summary>
        /// get setting value as boolean
        /// </summary>
        /// <param name="parameter">setting key</param>
        /// <returns>setting value or false when the parameter could not be found</returns>
        public bool getBoolParameter(string parameter)
        {
            var setting = getEinstellung(parameter);
            if (setting != null)
            {
                try
                {
                    // The value is parsed as an integer first. "0" gives false, any other integer
                    // such as "1" or "2" gives true, and text that is not an integer is caught and
                    // gives false.
                    return Convert.ToBoolean(Convert.ToInt32(setting.Value));
                }
                catch
                {
                    // parse error
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// set setting value boolean
        /// </summary>
        /// <param name="parameter">setting key</param>
        /// <param name="wert">setting value</param>
        /// <returns>setting value</returns>
        public bool setBoolParameter(string parameter, bool wert)
        {
            string stringWert = "";
            // Booleans are stored as "1" or "0", the form getBoolParameter reads back.
            if(wert == true)
            {
                stringWert = "1";
            }
            else
            {
                stringWert = "0";
            }
            setEinstellung(parameter, stringWert);
            return wert;
        }

        /// <summary>
        /// set setting value string
        /// </summary>
        /// <param name="parameter">setting key</param>
        /// <param name="wert">setting value</param>
        /// <returns>setting value</returns>
        public string setStringParameter(string parameter, string wert)
        {
            setEinstellung(parameter, wert);
            return wert;
        }

        /// <summary>
        /// set setting int string
        /// </summary>
        /// <param name="parameter">setting key</param>
        /// <param name="wert">setting value</param>
        /// <returns>setting value</returns>
        public int setIntParameter(string parameter, int wert)
        {
            // The int is stored as its decimal string, which getIntParameter converts back with
            // Convert.ToInt32.
            var stringWert = Convert.ToString(wert);
            setEinstellung(parameter, stringWert);
            return wert;
        }
    }
}
