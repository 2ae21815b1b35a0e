/*
 * Pairs a database item with the container it came from. Equality and hashing rest on one string
 * built from the container identifier, the item's runtime type name and its Id, so equal items
 * from different containers stay distinct.
 */
using Telmelia.BIM.Shared.Algorithms;
using System;

namespace Telmelia.BIM.ELLELIA.Database
{
    public sealed class DataAccessorContainerItem<T> : IEquatable<DataAccessorContainerItem<T>> where T : class, IDatabaseItem
    {
        public DataAccessorContainerItem(DataAccessorContainer dataAccessorContainer, T item)
        {
            DataAccessorContainer = dataAccessorContainer ?? throw new ArgumentNullException(nameof(dataAccessorContainer));
            Item = item ?? throw new ArgumentNullException(nameof(item));
            // Uses the runtime type's short name without its namespace, and the B format puts the
            // GUID in braces, e.g. "{...} Block.Id=7".
            CombinedIdentifier = $"{DataAccessorContainer.UniqueIdentifier:B} {item.GetType().Name}.{nameof(IDatabaseItem.Id)}={Item.Id}";
        }
        public DataAccessorContainer DataAccessorContainer { get; }
        public T Item { get; }
        public String CombinedIdentifier { get; }
        public Boolean Equals(DataAccessorContainerItem<T> other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return CombinedIdentifier == other.CombinedIdentifier;
        }
        public override Boolean Equals(Object obj)
        {
            // An item of another T is never equal here, even when its combined string matches.
            return ReferenceEquals(this, obj) || obj is DataAccessorContainerItem<T> other && Equals(other);
        }
        public override Int32 GetHashCode()
        {
            // Hashed from the same string that Equals compares, so equal items always land in the
            // same bucket.
            return HashCodeHelper.Generate(CombinedIdentifier);
        }
    }
}
