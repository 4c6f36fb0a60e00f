/*
 * Holds a database connection with its server and database names, and serves key/value preferences
 * from the preferences table. Reads use a dictionary filled once on first use, so later reads do
 * not see rows changed elsewhere. Writes first reload the whole table to choose between UPDATE and
 * INSERT, then update the cache only when the statement affected a row.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Library;
using Npgsql;

namespace Torvoza.Galtenix.Classes {
    public class CsAppData {
        readonly string databaseName;
        readonly string serverName;
        Dictionary<string, string> properties;

        public CsAppData(cSQLConnection connection, string serverName, string databaseName) {
            this.Connection = connection;
            this.serverName = serverName;
            this.databaseName = databaseName;
        }

        public cSQLConnection Connection { get; private set; }
        public string DatabaseName { get { return databaseName; } }
        public string ServerName { get { return serverName; } }


        public string GetPreferenceValue(string key) {
            if (properties == null) {
                ReadPrefsFromDb();
            }

            // Unknown keys return null rather than throwing.
            if (properties.ContainsKey(key)) {
                return properties[key];
            } else {
                return null;
            }
        }

        public void SetPreferenceValue(string key, string value) {
            // Reloading replaces the cache, so the insert-or-update choice reflects the table's
            // current contents rather than the first read.
            ReadPrefsFromDb();
            NpgsqlCommand cmd;

            if (properties.ContainsKey(key)) {
                cmd = new NpgsqlCommand("UPDATE preferences SET value=:value WHERE name=:name", Connection.Connection);                
            } else {
                cmd = new NpgsqlCommand("INSERT INTO preferences (value, name) VALUES (:value, :name)", Connection.Connection);
            }

            cmd.Parameters.AddWithValue(":name", key);
            cmd.Parameters.AddWithValue(":value", value);
            // If no row was affected the cache is left as it was, so it only records values the
            // statement reported as written.
            if (cmd.ExecuteNonQuery() > 0) {
                if (properties.ContainsKey(key)) {
                    properties[key] = value;
                } else {
                    properties.Add(key, value);
                }
            }
        }

        void ReadPrefsFromDb() {
            NpgsqlCommand cmd = new NpgsqlCommand("SELECT * FROM preferences", Connection.Connection);
            properties = new Dictionary<string, string>();
            using (NpgsqlDataReader reader = cmd.ExecuteReader()) {
                while (reader.Read()) {
                    // Dictionary.Add throws if two rows share a name; names and values pass
                    // through DBUtil.ToString.
                    properties.Add(DBUtil.ToString(reader["name"]), DBUtil.ToString(reader["value"]));
                }
            }
        }
    }
}
