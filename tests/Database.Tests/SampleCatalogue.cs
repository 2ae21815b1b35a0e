using System;
using System.Data.SQLite;
using System.IO;

namespace Telmelia.BIM.ELLELIA.Database.Tests
{
    /// <summary>
    /// Makes a catalogue database from the shipped SQL (012 Customization/Databases/schema.sql and
    /// sample.sql, copied to Databases/ beside the test assembly). Other test projects can link this
    /// file and the two SQL files the same way.
    /// </summary>
    public static class SampleCatalogue
    {
        public static string SqlDirectory =>
            Path.Combine(Path.GetDirectoryName(typeof(SampleCatalogue).Assembly.Location)!, "Databases");

        /// <summary>
        /// Creates the database file (and its folder) and fills it from the SQL files.
        /// </summary>
        public static string Create(string databaseFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(databaseFile)!);
            using var connection = new SQLiteConnection("Data Source=" + databaseFile + ";Version=3;");
            connection.Open();
            foreach (var script in new[] { "schema.sql", "sample.sql" })
            {
                using var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(SqlDirectory, script));
                command.ExecuteNonQuery();
            }
            return databaseFile;
        }

        public static string CreateTemporaryDirectory()
        {
            var directory = Path.Combine(Path.GetTempPath(), "Database.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }
    }
}
