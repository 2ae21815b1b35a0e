/*
 * Holds one database file's identifier, creation time and paths together with an accessor for that
 * file. The accessor is wrapped in a DataAccessorCache, so every caller of DataAccessor gets
 * cached reads. ClearCaches and Dispose pass straight through to that cache, which in turn
 * disposes the wrapped accessor.
 */
using Telmelia.BIM.Shared.DataModel;
using System;

namespace Telmelia.BIM.ELLELIA.Database
{
    public sealed class DataAccessorContainer : IUniqueIdentifiable, ICacheableDataObject
    {
        private DataAccessorCache _cachedDataAccessor;
        public DataAccessorContainer(
            Guid uniqueIdentifier,
            DateTime timestamp,
            IDataAccessor dataAccessor,
            String databaseRootDirectory,
            String databaseFilename,
            String databaseFilenameAbsolute,
            String databaseFilenameRelative)
        {
            UniqueIdentifier = uniqueIdentifier;
            Timestamp = timestamp;
            // The null check runs before wrapping, so the exception names this constructor's
            // parameter. The raw accessor is never exposed, only the caching wrapper.
            _cachedDataAccessor = new DataAccessorCache(dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor)));
            DatabaseRootDirectory = databaseRootDirectory ?? throw new ArgumentNullException(nameof(databaseRootDirectory));
            DatabaseFilename = databaseFilename ?? throw new ArgumentNullException(nameof(databaseFilename));
            DatabaseFilenameAbsolute = databaseFilenameAbsolute ?? throw new ArgumentNullException(nameof(databaseFilenameAbsolute));
            DatabaseFilenameRelative = databaseFilenameRelative ?? throw new ArgumentNullException(nameof(databaseFilenameRelative));
        }
        public Guid UniqueIdentifier { get; }
        public DateTime Timestamp { get; }
        /// <summary>
        /// Typed as IDataAccessor but backed by the cache, so setting LogQueries here reaches the
        /// wrapped accessor.
        /// </summary>
        public IDataAccessor DataAccessor => _cachedDataAccessor;
        public String DatabaseRootDirectory { get; }
        public String DatabaseFilename { get; }
        public String DatabaseFilenameAbsolute { get; }
        public String DatabaseFilenameRelative { get; }
        public void ClearCaches()
        {
            _cachedDataAccessor.ClearCaches();
        }
        public void Dispose()
        {
            // Disposing the cache also disposes the accessor given to the constructor.
            _cachedDataAccessor?.Dispose();
            _cachedDataAccessor = null;
        }
    }
}
