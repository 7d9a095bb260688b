// Stand-in for GSF.Data.AdoDataConnection on SQLite (Mono.Data.Sqlite): the connection string of
// each settings name comes from the start's configuration (connectionStrings).
using System;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace GSF.Data
{
    public class AdoDataConnection : IDisposable
    {
        /// <summary>
        /// Real GSF reads the category's connection and provider strings from its own settings and
        /// supports several providers; this stub looks the name up in connectionStrings and always
        /// opens SQLite.
        /// </summary>
        public AdoDataConnection(string settingsCategory)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[settingsCategory]
                ?? throw new ArgumentException($"No connection string named \"{settingsCategory}\" in the configuration.");

            Connection = new SqliteConnection(settings.ConnectionString);
            Connection.Open();
        }

        public SqliteConnection Connection { get; }

        /// <summary>
        /// Runs a query whose values stand as {0}, {1}, ... placeholders, each passed as a parameter.
        /// </summary>
        public DataTable RetrieveData(string sqlFormat, params object[] parameters)
        {
            using (SqliteCommand command = CreateCommand(sqlFormat, parameters))
            using (IDataReader reader = command.ExecuteReader())
            {
                DataTable table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        public int ExecuteNonQuery(string sqlFormat, params object[] parameters)
        {
            using (SqliteCommand command = CreateCommand(sqlFormat, parameters))
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar(string sqlFormat, params object[] parameters)
        {
            using (SqliteCommand command = CreateCommand(sqlFormat, parameters))
                return command.ExecuteScalar();
        }

        internal SqliteCommand CreateCommand(string sqlFormat, object[] parameters)
        {
            SqliteCommand command = Connection.CreateCommand();
            command.CommandText = Regex.Replace(sqlFormat, @"\{(\d+)\}", match => "@p" + match.Groups[1].Value);

            for (int i = 0; i < parameters.Length; i++)
                command.Parameters.AddWithValue("@p" + i, parameters[i] ?? DBNull.Value);

            return command;
        }

        public void Dispose() => Connection.Dispose();
    }
}
