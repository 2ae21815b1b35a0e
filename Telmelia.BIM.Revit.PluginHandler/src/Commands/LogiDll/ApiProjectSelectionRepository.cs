/*
 * Keeps an in-memory map from configuration key to selected project key, holding one project per
 * configuration. SetProject overwrites any earlier choice, and RemoveProject returns false when
 * nothing was stored.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiProjectSelectionRepository
    {
        private readonly Dictionary<Guid, Guid> _configurationProjectRelations = new Dictionary<Guid, Guid>();

        public bool RemoveProject(Guid configurationKey)
        {
            return _configurationProjectRelations.Remove(configurationKey);
        }

        public void SetProject(Guid configurationKey, Guid projectKey)
        {
            _configurationProjectRelations[configurationKey] = projectKey;
        }

        /// <summary>
        /// When the key is missing, the method returns false and projectKey is set to Guid.Empty.
        /// </summary>
        public bool TryGetProject(Guid configurationKey, out Guid projectKey)
        {
            return _configurationProjectRelations.TryGetValue(configurationKey, out projectKey);
        }

        public bool HasProject(Guid configurationKey)
        {
            return _configurationProjectRelations.ContainsKey(configurationKey);
        }
    }
}
