using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Telmelia.BIM.Shared.Reflection
{
    /// <summary>
    /// Reflects all (public) properties of an object
    /// </summary>
    public sealed class PropertyReflector
    {
        /// <summary>
        /// The set of already reflected properties of different classes
        /// </summary>
        private readonly IDictionary<Type, IReadOnlyList<PropertyInfo>> _reflectedProperties = new Dictionary<Type, IReadOnlyList<PropertyInfo>>();

        /// <summary>
        /// Clears all reflected properties
        /// </summary>
        public void Clear()
        {
            _reflectedProperties.Clear();
        }

        /// <summary>
        /// Reflects properties of the specified type, if they weren't reflected before. Next time they are not processed, because they are taken from a cache
        /// </summary>
        /// <param name="type">Type to reflect properties for</param>
        public List<PropertyInfo> Collect(
                        Type type)
        {
            return Collect(
                type,
                true);
        }

        /// <summary>
        /// Reflects properties of the specified type, if they weren't reflected before. Next time they are not processed, because they are taken from a cache
        /// </summary>
        /// <param name="type">Type to reflect properties for</param>
        /// <param name="onlyPublic">Returns only public (getter is public) properties, not properties with private getters</param>
        public List<PropertyInfo> Collect(
                        Type type,
                        bool onlyPublic)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // The cache holds every readable, non-indexed property whatever onlyPublic is, so
            // public and non-public requests can share one entry. The dictionary has no locking,
            // so one instance should not be used from several threads.
            if (!_reflectedProperties.ContainsKey(type))
            {
                var properties = type
                                 .GetRuntimeProperties()
                                 .Where(property => property.CanRead)
                                 .Where(property => property.GetMethod != null)
                                 .Where(property => property.GetIndexParameters().Length == 0)
                                 .ToList();

                _reflectedProperties[type] = properties;
            }

            // The filter runs on every call and returns a new list, so callers may change the
            // result without touching the cache.
            return _reflectedProperties[type]
                   .Where(property => property.GetMethod.IsPublic || !onlyPublic)
                   .ToList();
        }
    }
}
