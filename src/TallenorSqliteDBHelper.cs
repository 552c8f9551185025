/*
 * Opens one SQLite connection when constructed, after creating the data source's folder, and runs
 * every later call on it until CloseSqlConnection closes and disposes it. Table and column names
 * are quoted by Name, which doubles any inner double quote. Values are bound through Command as
 * parameters $p0, $p1 and so on, in order. CreateTable, InsertInto and UpdateInto join these
 * pieces into SQL text and execute it at once.
 */
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// A small SQLite helper: one connection, tables made, filled and updated by name. Values go in as parameters.
    /// </summary>
    public class TallenorSqliteDBHelper
    {
        SqliteConnection connection;

        public TallenorSqliteDBHelper(string connectionString)
        {
            // A bare file name has no directory part, so GetDirectoryName gives an empty string
            // and no folder is made.
            string folder = Path.GetDirectoryName(new SqliteConnectionStringBuilder(connectionString).DataSource);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            connection = new SqliteConnection(connectionString);
            connection.Open();
        }

        /// <summary>How many tables of that name the database holds.</summary>
        public int FindTable(string tableName, string connectionString)
        {
            SqliteCommand command = Command("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = $p0", tableName);
            return System.Convert.ToInt32(command.ExecuteScalar());
        }

        public void CreateTable(string tableName, string[] colNames, string[] colTypes)
        {
            // colTypes is read by the same index as colNames and goes into the SQL unquoted.
            string columns = string.Join(", ", colNames.Select((name, i) => Name(name) + " " + colTypes[i]));
            Command("CREATE TABLE " + Name(tableName) + " (" + columns + ")").ExecuteNonQuery();
        }

        public void InsertInto(string tableName, string[] values)
        {
            string places = string.Join(", ", values.Select((v, i) => "$p" + i));
            Command("INSERT INTO " + Name(tableName) + " VALUES (" + places + ")", values).ExecuteNonQuery();
        }

        public void UpdateInto(string tableName, string[] colNames, string[] colValues, string key, string keyValue)
        {
            string sets = string.Join(", ", colNames.Select((name, i) => Name(name) + " = $p" + i));
            // The key's parameter number follows the set values: with two columns, SET uses $p0
            // and $p1, and WHERE uses $p2, which is bound to keyValue appended last.
            Command("UPDATE " + Name(tableName) + " SET " + sets + " WHERE " + Name(key) + " = $p" + colValues.Length,
                colValues.Concat(new[] { keyValue }).ToArray()).ExecuteNonQuery();
        }

        public void CloseSqlConnection()
        {
            connection.Close();
            connection.Dispose();
        }

        SqliteCommand Command(string sql, params string[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("$p" + i, values[i]);
            return command;
        }

        static string Name(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
