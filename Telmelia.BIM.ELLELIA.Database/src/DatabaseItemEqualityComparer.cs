/*
 * Compares database items by runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.ELLELIA.Database
{
    public sealed class DatabaseItemEqualityComparer : IEqualityComparer<IDatabaseItem>
    {
        public Boolean Equals(IDatabaseItem x, IDatabaseItem y)
        {
            if (ReferenceEquals(x, y)) { return true; }
            // Two nulls are already equal through ReferenceEquals, so a single null is unequal.
            if (y == null || x == null) { return false; }
            if (x.GetType() != y.GetType()) { return false; }
            return x.Id == y.Id;
        }
        public Int32 GetHashCode([DisallowNull] IDatabaseItem obj)
        {
            // Hashes the Id alone, so items of different types with the same Id share a hash but
            // are not equal.
            return obj.Id.GetHashCode();
        }
    }
}
