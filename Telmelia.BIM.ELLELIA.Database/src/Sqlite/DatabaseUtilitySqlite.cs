using System.Data.SQLite;

namespace Telmelia.BIM.ELLELIA.Database.Sqlite;

/// <summary>
/// Static helpers for opening and inspecting the catalogue database over SQLite.
/// </summary>
public sealed class DatabaseUtilitySqlite
{
    /// <summary>
    /// Throws when the path is null or the file does not exist, so a bad path fails here rather
    /// than on open. The connection is always read-only; the path is concatenated as is, so it must
    /// not contain a semicolon.
    /// </summary>
    public static string CreateConnectionString(string pathToDatabase)
    {
        if (pathToDatabase == null)
        {
            throw new ArgumentNullException(nameof(pathToDatabase));
        }

        if (!File.Exists(pathToDatabase))
        {
            throw new FileNotFoundException(nameof(pathToDatabase), pathToDatabase);
        }

        return "Data Source=" + pathToDatabase + ";Read Only=True;Version=3;";
    }

    /// <summary>
    ///     Checks if all specified columns does exist inside a specified table.
    /// </summary>
    /// <param name="connection">Connection to the database.</param>
    /// <param name="tableName">Name of the table in the database.</param>
    /// <param name="columnNames">Names of the columns that must exist.</param>
    /// <returns>true if all specified columns does exist; false otherwise.</returns>
    public static bool CheckIfColumnsExists(
        SQLiteConnection connection,
        string tableName,
        params string[] columnNames)
    {
        if (connection == null)
        {
            throw new ArgumentNullException(nameof(connection));
        }

        if (tableName == null)
        {
            throw new ArgumentNullException(nameof(tableName));
        }

        if (columnNames == null)
        {
            throw new ArgumentNullException(nameof(columnNames));
        }

        // The set holds every name still expected; names are matched case-sensitively and
        // duplicates count once. An empty column list returns true for any table that has columns.
        HashSet<string> missingColumnNames = new HashSet<string>(columnNames, StringComparer.InvariantCulture);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT * FROM pragma_table_info(@tableName)";
        command.Parameters.AddWithValue("@tableName", tableName);
        using var reader = command.ExecuteReader();
        if (!reader.HasRows)
        {
            return false;
        }

        while (reader.Read())
        {
            missingColumnNames.Remove(reader.GetString(1));
        }

        return missingColumnNames.Count == 0;
    }
}
