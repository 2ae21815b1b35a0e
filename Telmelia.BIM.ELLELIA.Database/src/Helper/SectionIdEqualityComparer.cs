/*
 * Lets sections and section instances be compared and hashed by identity alone: sections by Id,
 * instances by their section's Id plus the mirrored flag. Both members are explicit interface
 * implementations, so the comparer is used through the interface, for instance when passed to a
 * collection.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public sealed class SectionIdEqualityComparer : IEqualityComparer<Section>, IEqualityComparer<SectionInstance>
    {
        bool IEqualityComparer<Section>.Equals(Section valueA, Section valueB)
        {
            return valueA?.Id == valueB?.Id;
        }

        int IEqualityComparer<Section>.GetHashCode(Section value)
        {
            return HashCodeHelper.Generate(value.Id);
        }

        bool IEqualityComparer<SectionInstance>.Equals(SectionInstance valueA, SectionInstance valueB)
        {
            // A mirrored and an unmirrored instance of one section are distinct.
            return valueA?.Section.Id == valueB?.Section.Id && valueA?.IsInstanceMirrored == valueB?.IsInstanceMirrored;
        }

        int IEqualityComparer<SectionInstance>.GetHashCode(SectionInstance value)
        {
            return HashCodeHelper.Generate(value.Section.Id, value.IsInstanceMirrored);
        }
    }
}
