/*
 * Groups the containers found under one root folder, keyed by their unique identifiers. It can
 * clear the caches of all containers or of all but some, and it disposes every container when it
 * is itself disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.ELLELIA.Database
{
    public sealed class DataAccessorContainerGroup : ICacheableDataObject, IDisposable
    {
        private readonly Dictionary<Guid, DataAccessorContainer> _dataAccessorContainers;
        public DataAccessorContainerGroup([NotNull] String databaseRootDirectory, [NotNull] Dictionary<Guid, DataAccessorContainer> dataAccessorContainers)
        {
            DatabaseRootDirectory = databaseRootDirectory ?? throw new ArgumentNullException(nameof(databaseRootDirectory));
            // The caller's dictionary is kept, not copied, so DataAccessorContainers and Dispose
            // work on that same instance.
            _dataAccessorContainers = dataAccessorContainers ?? throw new ArgumentNullException(nameof(dataAccessorContainers));
        }
        public String DatabaseRootDirectory { get; }
        public IReadOnlyDictionary<Guid, DataAccessorContainer> DataAccessorContainers { get => _dataAccessorContainers; }
        public void ClearCaches()
        {
            // An empty exception list clears every container.
            ClearCachesExcept(Array.Empty<Guid>());
        }
        public void ClearCachesExcept([NotNull] params Guid[] exceptIdentifiers)
        {
            if (exceptIdentifiers == null) { throw new ArgumentNullException(nameof(exceptIdentifiers)); }
            // A HashSet collapses repeated identifiers, and ids not in the group are simply
            // ignored.
            var keptIdentifiers = new HashSet<Guid>(exceptIdentifiers);
            foreach (var dac in _dataAccessorContainers.Values)
            {
                if (!keptIdentifiers.Contains(dac.UniqueIdentifier))
                { 
                    dac.ClearCaches();
                }
                
            }
        }
        public void Dispose()
        {
            // dispose of each DataAccessorContainer
            foreach (var dac in _dataAccessorContainers.Values)
            {
                dac.Dispose();
            }
            // Empties the caller's own dictionary, because the constructor kept that instance.
            _dataAccessorContainers.Clear();
        }
    }
}
