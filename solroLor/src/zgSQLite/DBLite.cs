/*
 * Reads MQTT settings from a SQLite file in the program folder. Each GetMqtts call opens a
 * connection, ensures the table exists, selects all rows and maps them by column name into Mqtt
 * objects through DynamicBuilder.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using solroLor.Common;

namespace zgSQLite
{
    /// <summary>
    /// Local SQLite file zgSQLite.db in the program folder; the MQTT table is created when missing.
    /// </summary>
    public static class DBLite
    {
        private const string Schema = "CREATE TABLE IF NOT EXISTS MQTT (SERVICE_INSTANCE_ID TEXT, URL TEXT, CLIENTID TEXT, " +
            "TOPIC_USER_NAME TEXT, TOPIC_PASSWORD TEXT, SUBSCRIBE_COMMAND TEXT, REPORT_COMMAND TEXT, SUBSCRIBE_CLIENTID TEXT)";

        public static string DbPath
        {
            get { return DataHelper.GetAppBaseDir + "zgSQLite.db"; }
        }

        public static List<Mqtt> GetMqtts()
        {
            using (var conn = new SQLiteConnection("Data Source=" + DbPath))
            {
                conn.Open();
                // Runs before every read, so a new or empty database gives an empty list rather
                // than a missing-table error.
                new SQLiteCommand(Schema, conn).ExecuteNonQuery();
                var table = new DataTable();
                new SQLiteDataAdapter("SELECT * FROM MQTT", conn).Fill(table);
                // NULL cells are skipped, which leaves those properties null.
                return DynamicBuilder<Mqtt>.CreateBuilder(table);
            }
        }
    }

    public class Mqtt
    {
        public string SERVICE_INSTANCE_ID { get; set; }
        public string URL { get; set; }
        public string CLIENTID { get; set; }
        public string TOPIC_USER_NAME { get; set; }
        public string TOPIC_PASSWORD { get; set; }
        public string SUBSCRIBE_COMMAND { get; set; }
        public string REPORT_COMMAND { get; set; }
        public string SUBSCRIBE_CLIENTID { get; set; }

        /// <summary>
        /// 第一条MQTT配置，没有时为null
        /// </summary>
        public static Mqtt LoadMqtt()
        {
            // Loads every row only to keep the first; without ORDER BY, which row comes first is
            // up to SQLite.
            return DBLite.GetMqtts().FirstOrDefault();
        }
    }
}
