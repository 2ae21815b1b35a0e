/*
 * Wraps another IDataAccessor and remembers what it returns, so repeated reads skip the database.
 * The three list caches are filled on the first call that finds them empty. Suites and blocks are
 * kept per id in dictionaries. Connection, LogQueries and every cache miss are forwarded to the
 * wrapped accessor. ClearCaches drops everything so that later calls reload, and Dispose disposes
 * the wrapped accessor.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace Telmelia.BIM.ELLELIA.Database
{
    public sealed class DataAccessorCache : IDataAccessor, ICacheableDataObject
    {
        /// <summary>
        /// Every cache miss goes to this accessor, and so do LogQueries and Connection; Dispose
        /// sets it to null.
        /// </summary>
        private IDataAccessor _dataAccessor;
        /// <summary>
        /// A list cache counts as loaded once it is non-empty, so an empty list means nothing has
        /// been fetched yet.
        /// </summary>
        private readonly List<SuiteDefinition> _cachedSuiteDefinitions = new List<SuiteDefinition>();
        private readonly Dictionary<Int32, Suite> _cachedSuites = new Dictionary<Int32, Suite>();
        private readonly List<ParameterGroup> _cachedGroups = new List<ParameterGroup>();
        private readonly List<ParameterValue> _cachedParameters = new List<ParameterValue>();
        private readonly Dictionary<Int32, Block> _cachedBlocks = new Dictionary<int, Block>();
        public DataAccessorCache(IDataAccessor dataAccessor)
        {
            _dataAccessor = dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor));
        }
        public Boolean LogQueries
        {
            get => _dataAccessor.LogQueries;
            set => _dataAccessor.LogQueries = value;
        }
        public IDbConnection Connection => _dataAccessor.Connection;
        /// <summary>
        /// Gets a basic set of all defined SuiteDefinitions.
        /// </summary>
        public IEnumerable<SuiteDefinition> GetSuiteDefinitions()
        {
            // A source that returns no rows leaves the list empty, so every later call queries it
            // again.
            if (_cachedSuiteDefinitions.Count == 0)
            {
                _cachedSuiteDefinitions.AddRange(_dataAccessor.GetSuiteDefinitions());
            }
            // Returns the cache list itself, so a reference kept by a caller is emptied by
            // ClearCaches.
            return _cachedSuiteDefinitions;
        }
        /// <summary>
        /// Gets a Suite containing ParameterGroups for the specified SuiteDefinition.
        /// </summary>
        public Suite GetSuiteBy(SuiteDefinition suiteDefinition)
        {
            if (suiteDefinition == null) { throw new ArgumentNullException(nameof(suiteDefinition)); }
            // Keyed by SuiteDefinition.Id only, so two definition objects with the same Id share
            // one cached Suite.
            if (_cachedSuites.TryGetValue(suiteDefinition.Id, out Suite suite))
            {
                return suite;
            }
            // The assignment stores the loaded Suite and returns it. A null result is stored too
            // and is returned on later hits without a new query.
            return _cachedSuites[suiteDefinition.Id] = _dataAccessor.GetSuiteBy(suiteDefinition);
        }
        /// <summary>
        /// Gets a list containing all ParameterGroups defined in the Suite.
        /// </summary>
        public IEnumerable<ParameterGroup> GetGroups()
        {
            if (_cachedGroups.Count == 0)
            {
                _cachedGroups.AddRange(_dataAccessor.GetGroups());
            }
            return _cachedGroups;
        }
        /// <summary>
        /// Gets a list containing all ParameterValues defined in the Suite.
        /// </summary>
        public IEnumerable<ParameterValue> GetParameters()
        {
            if (_cachedParameters.Count == 0)
            {
                _cachedParameters.AddRange(_dataAccessor.GetParameters());
            }
            return _cachedParameters;
        }
        /// <summary>
        /// Gets the specified Block based on the specified block id. 
        /// </summary>
        public Block GetBlockBy(Int32 blockId)
        {
            // Ids of zero or below are rejected before the cache is consulted, e.g. GetBlockBy(0)
            // always throws.
            if (blockId <= 0) { throw new ArgumentOutOfRangeException(nameof(blockId), blockId, null); }
            if (_cachedBlocks.TryGetValue(blockId, out Block block))
            {
                return block;
            }
            return _cachedBlocks[blockId] = _dataAccessor.GetBlockBy(blockId);
        }
        /// <summary>
        /// Deletes the cache contents.
        /// </summary>
        public void ClearCaches()
        {
            // After this, each getter reloads from the wrapped accessor on its next call.
            _cachedSuiteDefinitions.Clear();
            _cachedSuites.Clear();
            _cachedGroups.Clear();
            _cachedParameters.Clear();
            _cachedBlocks.Clear();
        }
        public void Dispose()
        {
            // The null-conditional call makes a second Dispose do nothing.
            _dataAccessor?.Dispose();
            _dataAccessor = null;
        }
    }
}
