/*
 * Adapts two required delegates to IEqualityComparer<T> for hash sets, dictionaries and LINQ. The
 * delegates must agree: values the equality delegate deems equal need the same hash code, or
 * hash-based lookups will miss them.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Core
{
    public sealed class GenericEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _equalsFunc;
        private readonly Func<T, int> _getHashCodeFunc;

        public GenericEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            _equalsFunc = equals ?? throw new ArgumentNullException(nameof(equals));
            _getHashCodeFunc = getHashCode ?? throw new ArgumentNullException(nameof(getHashCode));
        }

        public bool Equals(T x, T y)
        {
            return _equalsFunc(x, y);
        }

        public int GetHashCode(T obj)
        {
            return _getHashCodeFunc(obj);
        }
    }
}
