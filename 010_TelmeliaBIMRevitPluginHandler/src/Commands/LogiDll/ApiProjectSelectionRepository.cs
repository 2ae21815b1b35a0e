using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A repository to store project selections for revit api calls.
    /// </summary>
    public sealed class ApiProjectSelectionRepository
    {
        /// <summary>
        /// The configuration project relations.
        /// </summary>
        private readonly Dictionary<Guid, Guid> _configurationProjectRelations = new();

        /// <summary>
        /// Removes a project by its configuration key. 
        /// </summary>
        /// <param name="configurationKey">The configuration key.</param>
        /// <returns>Indicates whether the operation succeeded.</returns>
        public bool RemoveProject(Guid configurationKey)
        {
            // Returns false when no project was stored for the key.
            return _configurationProjectRelations.Remove(configurationKey);
        }

        /// <summary>
        /// Sets the project selection.
        /// </summary>
        /// <param name="configurationKey">The configuration key.</param>
        /// <param name="projectKey">The project key.</param>
        public void SetProject(Guid configurationKey, Guid projectKey)
        {
            // Setting a project again for the same key overwrites the earlier one instead of
            // throwing.
            _configurationProjectRelations[configurationKey] = projectKey;
        }

        /// <summary>
        /// Tries to get a project.
        /// </summary>
        /// <param name="configurationKey">The configuration key.</param>
        /// <param name="projectKey">The project key.</param>
        /// <returns>Returns true in case the project was selected, otherwise false.</returns>
        public bool TryGetProject(Guid configurationKey, out Guid projectKey)
        {
            // On a miss the out value is Guid.Empty, so callers should rely on the returned bool.
            return _configurationProjectRelations.TryGetValue(configurationKey, out projectKey);
        }

        /// <summary>
        /// Indicates whether a project was selected for a configuration key.
        /// </summary>
        /// <param name="configurationKey">The configuration key.</param>
        /// <returns>Indicates whether a project is selected for a configuration key.</returns>
        public bool HasProject(Guid configurationKey)
        {
            return _configurationProjectRelations.ContainsKey(configurationKey);
        }
    }

    /// <summary>
    /// A singleton implementation for the <see cref="ApiProjectSelectionRepository"/> class.
    /// </summary>
    public static class ApiProjectSelectionRepositorySingleton
    {
        /// <summary>
        /// The instance to use.
        /// </summary>
        private static ApiProjectSelectionRepository _instance;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static ApiProjectSelectionRepository Instance => _instance ??= new ApiProjectSelectionRepository();
    }
}
