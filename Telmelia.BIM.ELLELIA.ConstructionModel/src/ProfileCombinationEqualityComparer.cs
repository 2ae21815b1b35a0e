/*
 * Equality comparer in which two nulls are equal and one null is unequal. All other cases defer to
 * ProfileCombination's own Equals.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public sealed class ProfileCombinationEqualityComparer : IEqualityComparer<ProfileCombination?>
    {
        public bool Equals(ProfileCombination? valueA, ProfileCombination? valueB)
        {
            return valueA is null && valueB is null || valueA is not null && valueB is not null && valueA.Equals(valueB);
        }

        public int GetHashCode(ProfileCombination? value)
        {
            // The hash comes from the Value member of the argument.
            return value!.Value.GetHashCode();
        }
    }
}
