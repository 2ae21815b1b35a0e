/*
 * Lists the values of an enum type in the order returned by Enum.GetValues, which sorts them by
 * their underlying value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Shared.Enums {
    public static class EnumIterator {
        public static IEnumerable<T> Iterate<T>(T start, T end) where T : Enum {
            var enumType = typeof(T);

            // The Enum constraint still admits System.Enum itself, which is not an enum type, so
            // that case is rejected here.
            if(!enumType.IsEnum)
                throw new InvalidCastException();

            var allEnumValues = Enum.GetValues(enumType).Cast<T>().ToList();
            var startIndex = allEnumValues.IndexOf(start);
            var endIndex = allEnumValues.IndexOf(end);

            // Positions come from the sorted value list, so the range can run forward or backward
            // and includes both ends. For values A, B, C, D, Iterate(C, A) yields C, B, A, and
            // equal ends yield that single value.
            if(startIndex < endIndex)
                for(var i = startIndex; i <= endIndex; ++i)
                    yield return allEnumValues[i];
            else if(startIndex > endIndex)
                for(var i = startIndex; i >= endIndex; --i)
                    yield return allEnumValues[i];
            else
                yield return allEnumValues[startIndex];
        }

        public static IEnumerable<T> IterateAll<T>() where T : Enum {
            var enumType = typeof(T);

            if(!enumType.IsEnum)
                throw new InvalidCastException();

            return Enum.GetValues(enumType).Cast<T>();
        }
    }
}
