/*
 * Immutable triple of numeric id, unique-id string and name. Empty, with id -1 and empty strings,
 * serves as the placeholder that IsValid rejects.
 */
using System;

namespace Telmelia.BIM.Revit.Core.FenestrationElements
{
    public sealed class ElementIdentifier
    {
        public long Id { get; }

        public string UniqueId { get; }
        
        public string Name { get; }

        public ElementIdentifier(long id, string uniqueId, string name)
        {
            Id = id;
            UniqueId = uniqueId ?? throw new ArgumentNullException(nameof(uniqueId));
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        /// <summary>
        /// Only ids of 1 or more count as valid, so both 0 and Empty's -1 fail.
        /// </summary>
        public bool IsValid()
        {
            return Id >= 1;
        }

        /// <summary>
        /// One shared instance, created once and returned on every access.
        /// </summary>
        public static ElementIdentifier Empty { get; } = new ElementIdentifier(-1, string.Empty, string.Empty);
    }
}
