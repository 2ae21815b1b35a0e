/*
 * Identifies an article by supplier and number, and both must be non-blank. Two keys are equal
 * when both parts match regardless of case, so "ab"/"1" equals "AB"/"1".
 */
using System;

namespace Telmelia.BIM.Shared.LogiKal
{
    /// <summary>
    /// A combining key for LogiKal. The key is mandatory as every article in LogiKal consists out of a supplier ID and a number.
    /// </summary>
    public sealed class LogiKalArticleKey  : IEquatable<LogiKalArticleKey>
    {
        public LogiKalArticleKey(string supplier, string number)
        {
            if (string.IsNullOrWhiteSpace( supplier)) throw new ArgumentException("supplier must not be empty.", nameof(supplier));
            if (string.IsNullOrWhiteSpace( number)) throw new ArgumentException("number must not be empty.", nameof(number));

            Supplier = supplier;
            Number = number;
        }

        public string Supplier { get; }

        public string Number { get; }

        /// <summary>
        /// The supplier is left-aligned and padded to three characters, then a space follows: "AB"
        /// and "123" give "AB  123". A longer supplier is not cut.
        /// </summary>
        public string CombinedKey => $"{Supplier,-3} {Number}";

        public override bool Equals(object obj)
        {
            if (!(obj is LogiKalArticleKey articleKey)) return false;
            return Equals(articleKey);
        }

        public bool Equals(LogiKalArticleKey other)
        {
            if (other == null) return false;
            return Supplier.Equals(other.Supplier, StringComparison.InvariantCultureIgnoreCase) &&
                   Number.Equals(other.Number, StringComparison.InvariantCultureIgnoreCase);

        }

        /// <summary>
        /// Every key gets the same hash, so keys that differ only in case share a bucket and hashed
        /// collections decide matches through Equals alone.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
