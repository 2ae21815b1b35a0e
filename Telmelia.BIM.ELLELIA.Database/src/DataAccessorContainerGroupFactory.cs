/*
 * Builds container groups either from every supported database file under a folder tree or from
 * one file. Each file gets a SQLite accessor, an identifier made from its path relative to the
 * root, and its creation time. The query-logging flag given to the constructor is applied to every
 * container. A missing folder or file, or a file with an unsupported extension, gives an empty
 * group whose root directory is the empty string.
 */
using Telmelia.BIM.ELLELIA.Database.Sqlite;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.NativeMethods;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

namespace Telmelia.BIM.ELLELIA.Database
{
    public sealed class DataAccessorContainerGroupFactory
    {
        #region Fields (1)
        /// <summary>
        /// Set on each container's accessor through the caching wrapper, which forwards it to the
        /// SQLite accessor.
        /// </summary>
        private readonly Boolean _logQueries;
        #endregion Fields
        #region Constructors (1)
        public DataAccessorContainerGroupFactory(Boolean logQueries)
        {
            _logQueries = logQueries;
        }
        #endregion Constructors
        #region Methods (6)
        public DataAccessorContainerGroup CreateFromDirectory([NotNull] String databaseRootDirectory)
        {
            if (databaseRootDirectory == null) { throw new ArgumentNullException(nameof(databaseRootDirectory)); }
            var dataAccessorContainers = new Dictionary<Guid, DataAccessorContainer>();
            // just return empty object if directory doesn't exists
            if (!Directory.Exists(databaseRootDirectory))
            {
                return new DataAccessorContainerGroup(String.Empty, dataAccessorContainers);
            }

            // DirSearch is lazy, so file-system exceptions from reading folders are raised inside
            // the loop below.
            var databaseFilenamesAbsolute = DirSearch(databaseRootDirectory);
            foreach (var databaseFilenameAbsolute in databaseFilenamesAbsolute)
            {
                var dataAccessorContainer = CreateDataAccessorContainer(databaseRootDirectory, databaseFilenameAbsolute);
                dataAccessorContainer.DataAccessor.LogQueries = _logQueries;
                // Add throws if two files yield the same identifier.
                dataAccessorContainers.Add(dataAccessorContainer.UniqueIdentifier, dataAccessorContainer);
            }
                
            return new DataAccessorContainerGroup(databaseRootDirectory, dataAccessorContainers);
        }
        public DataAccessorContainerGroup CreateFromFilename([NotNull] String databaseFilenameAbsolute)
        {
            if (databaseFilenameAbsolute == null) { throw new ArgumentNullException(nameof(databaseFilenameAbsolute)); }
            var dataAccessorContainers = new Dictionary<Guid, DataAccessorContainer>();

            // just return empty object if file doesn't exist or extension is not supported
            if (!File.Exists(databaseFilenameAbsolute) || !IsExtensionValid(databaseFilenameAbsolute))
            {
                return new DataAccessorContainerGroup(String.Empty, dataAccessorContainers);
            }

            // The file's own folder becomes the root, so its relative path is a dot, a backslash
            // and the file name, e.g. .\a.sqlite3.
            var databaseRootDirectory = Path.GetDirectoryName(databaseFilenameAbsolute);
            var dataAccessorContainer = CreateDataAccessorContainer(databaseRootDirectory, databaseFilenameAbsolute);
            dataAccessorContainer.DataAccessor.LogQueries = _logQueries;
            dataAccessorContainers.Add(dataAccessorContainer.UniqueIdentifier, dataAccessorContainer);

            return new DataAccessorContainerGroup(databaseRootDirectory, dataAccessorContainers);
        }
        private static DataAccessorContainer CreateDataAccessorContainer([NotNull] String databaseRootDirectory, [NotNull] String databaseFilenameAbsolute)
        {
            var dataAccessor = new DataAccessorSqlite(DatabaseUtilitySqlite.CreateConnectionString(databaseFilenameAbsolute));
            var databaseFilenameRelative = GetRelativePath(databaseRootDirectory, databaseFilenameAbsolute);
            // Built from the relative path, not the absolute one, so the root folder's own
            // location does not enter the identifier.
            var uniqueIdentifier = NameBasedGuidFactory.Create(NameBasedGuidFactory.UrlNamespace, databaseFilenameRelative);
            // Creation time in UTC, not the last write time.
            var timestamp = File.GetCreationTimeUtc(databaseFilenameAbsolute);
            var databaseFilename = Path.GetFileName(databaseFilenameAbsolute);
            return new DataAccessorContainer(
                uniqueIdentifier,
                timestamp,
                dataAccessor,
                databaseRootDirectory,
                databaseFilename,
                databaseFilenameAbsolute,
                databaseFilenameRelative);
        }
        [return: MaybeNull]
        private static String GetRelativePath(String from, String to)
        {
            if (from == null) { throw new ArgumentNullException(nameof(from)); }
            if (to == null) { throw new ArgumentNullException(nameof(to)); }
            // The native call writes the result into this 1024-character buffer.
            var stringBuilder = new StringBuilder(1024);
            // FILE_ATTRIBUTE_DIRECTORY (0x10) tells the native call that "from" is the root folder;
            // the zero flag tells it that "to" is a file.
            try
            {
                if (!ShlwApiNativeMethods.PathRelativePathTo(stringBuilder, from, 0x10, to, 0))
                {
                    // A failed native call yields null.
                    return null;
                }
            }
            catch (Exception exception) when (exception is DllNotFoundException or EntryPointNotFoundException)
            {
                // No shlwapi (Mono on Linux): the same relative path is computed in managed code.
                return GetRelativePathManaged(from, to);
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// What PathRelativePathTo gives from a folder to a file: the folder "from" and "to"
        /// compared part by part ignoring case, ".\" or "..\" per folder left,
        /// backslash separators, and null when the paths have no common root.
        /// </summary>
        [return: MaybeNull]
        private static String GetRelativePathManaged(String from, String to)
        {
            var separators = new[] { '\\', '/' };
            // Empty parts from repeated or trailing separators are dropped, but part 0 is kept
            // even when empty. For example, "/data/db" gives "", "data", "db", so two absolute
            // Unix paths share that empty root part.
            var fromParts = from.Split(separators).Where((part, index) => index == 0 || part.Length > 0).ToArray();
            var toParts = to.Split(separators).Where((part, index) => index == 0 || part.Length > 0).ToArray();
            var common = 0;
            // The bound stops one short of the end of "to", so its last part, the file name, is
            // never matched as a folder.
            while (common < fromParts.Length && common < toParts.Length - 1 && String.Equals(fromParts[common], toParts[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }
            // No shared first part, as with two different drive letters, means there is no
            // relative path.
            if (common == 0)
            {
                return null;
            }
            var up = fromParts.Length - common;
            // Tracing from "/data/db" to "/data/x/a.bdf1": common is 2 and up is 1, giving
            // ..\x\a.bdf1. From C:\db to C:\db\s\a.sqlite3, up is 0, giving .\s\a.sqlite3.
            return (up == 0 ? "." : String.Join("\\", Enumerable.Repeat("..", up))) + "\\" + String.Join("\\", toParts.Skip(common));
        }
        private static Boolean IsExtensionValid([NotNull] String databaseFilenameAbsolute)
        {
            if (databaseFilenameAbsolute == null) { throw new ArgumentNullException(nameof(databaseFilenameAbsolute)); }
            // Path.GetExtension returns only the last extension with its dot, so a.SQLITE3 matches
            // while a.sqlite3.bak does not.
            return DataAccessorContainerGroupFactory.SupportedDatabaseTypes.Contains(Path.GetExtension(databaseFilenameAbsolute), StringComparer.InvariantCultureIgnoreCase);
        }
        private static IEnumerable<String> DirSearch(String directory)
        {
            // A folder's own files are yielded before those of its subfolders, which are searched
            // depth first, one by one.
            foreach (var f in Directory.GetFiles(directory))
            {
                if (IsExtensionValid(f))
                {
                    yield return f;
                }
            }
            foreach (var d in Directory.GetDirectories(directory))
            {
                foreach (var f in DirSearch(d))
                {
                    yield return f;
                }
            }
        }
        #endregion Methods
        #region Properties (1)
        public static String[] SupportedDatabaseTypes { get; } = new[] { ".sqlite3", ".bdf1" };
        #endregion Properties
    }
}
