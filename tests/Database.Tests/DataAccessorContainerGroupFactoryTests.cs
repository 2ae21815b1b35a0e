/*
 * Checks how DataAccessorContainerGroupFactory loads catalogue databases from a folder tree or a
 * single file. Each test writes sample catalogues into its own temporary directory, which is
 * deleted recursively on dispose. The checks cover the files found, their relative paths,
 * identifiers that stay stable across loads, empty and missing folders, and agreement between the
 * shipped sample and one freshly made from SQL.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Database.Tests
{
    public sealed class DataAccessorContainerGroupFactoryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own directory.
        /// </summary>
        private readonly string _root = SampleCatalogue.CreateTemporaryDirectory();

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void DatabasesAreFoundRecursivelyAndLoaded()
        {
            SampleCatalogue.Create(Path.Combine(_root, "Catalogue.sqlite3"));
            // Both extensions are picked up, even in a subfolder, while Notes.txt is skipped.
            SampleCatalogue.Create(Path.Combine(_root, "Sub", "Other.BDF1"));
            File.WriteAllText(Path.Combine(_root, "Sub", "Notes.txt"), "not a database");

            // The editor passes its Databases folder with a closing separator.
            using var group = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(_root + Path.DirectorySeparatorChar);

            var containers = group.DataAccessorContainers.Values.ToList();
            // Relative paths take the form shlwapi's PathRelativePathTo gives on Windows, so the
            // identifiers made from them are the same there and here.
            Assert.Equal(new[] { @".\Catalogue.sqlite3", @".\Sub\Other.BDF1" }, containers.Select(c => c.DatabaseFilenameRelative).ToArray());
            // Each file gets its own identifier.
            Assert.NotEqual(containers[0].UniqueIdentifier, containers[1].UniqueIdentifier);
            Assert.All(containers, c => Assert.Equal(new[] { "AL70 Window", "AL75 Door" },
                c.DataAccessor.GetSuiteDefinitions().Select(s => s.Name).ToArray()));

            // The same file under the same root gets the same identifier on the next load, also when
            // the root comes without the closing separator (the section viewer's folder dialog).
            using var again = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(_root);
            // The keys are compared in order, so the second load must also list the files in the
            // same order.
            Assert.Equal(containers.Select(c => c.UniqueIdentifier), again.DataAccessorContainers.Keys);
        }

        [Fact]
        public void DirectoryWithoutDatabasesGivesEmptyGroup()
        {
            // The name contains .sqlite3 but ends in .txt, so only the real extension counts.
            File.WriteAllText(Path.Combine(_root, "Catalogue.sqlite3.txt"), "not a database");

            using var empty = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(_root);
            using var missing = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(Path.Combine(_root, "Missing"));

            Assert.Empty(empty.DataAccessorContainers);
            // An existing root is kept as given, while a missing one gives an empty string.
            Assert.Equal(_root, empty.DatabaseRootDirectory);
            Assert.Empty(missing.DataAccessorContainers);
            Assert.Equal(string.Empty, missing.DatabaseRootDirectory);
        }

        [Fact]
        public void ShippedCatalogueIsFoundInTheEditorsDatabasesFolder()
        {
            var made = SampleCatalogue.Create(Path.Combine(_root, "FromSql.sqlite3"));

            using var shipped = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(SampleCatalogue.SqlDirectory + Path.DirectorySeparatorChar);
            using var fromSql = new DataAccessorContainerGroupFactory(false).CreateFromFilename(made);

            var container = Assert.Single(shipped.DataAccessorContainers.Values);
            Assert.Equal(@".\Sample.sqlite3", container.DatabaseFilenameRelative);
            // The shipped file is the one the SQL makes.
            var suites = fromSql.DataAccessorContainers.Values.Single().DataAccessor.GetSuiteDefinitions().ToList();
            var shippedSuites = container.DataAccessor.GetSuiteDefinitions().ToList();
            Assert.Equal(suites.Select(s => (s.Id, s.Name, s.PermanentGuid)), shippedSuites.Select(s => (s.Id, s.Name, s.PermanentGuid)));
            // Suites taken from the SQL-made accessor are looked up in the shipped one, which
            // works only if their identifiers match, and the section counts are then compared
            // suite by suite.
            Assert.Equal(suites.Select(s => container.DataAccessor.GetSuiteBy(s).Sections.Count),
                suites.Select(s => fromSql.DataAccessorContainers.Values.Single().DataAccessor.GetSuiteBy(s).Sections.Count));
        }
    }
}
