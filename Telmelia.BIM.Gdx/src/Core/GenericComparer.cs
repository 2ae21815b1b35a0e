/*
 * Adapts a comparison delegate into an IComparer<T>, so a plain function can be passed wherever an
 * IComparer is required.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Core
{
    public sealed class GenericComparer<T> : IComparer<T>
    {
        private readonly Func<T, T, int> _comparisonFunc;

        public GenericComparer(Func<T, T, int> comparison)
        {
            // Rejecting null here means Compare never has to check the delegate.
            _comparisonFunc = comparison ?? throw new ArgumentNullException(nameof(comparison));
        }

        public int Compare(T x, T y)
        {
            // Null x or y values go straight to the delegate, which must handle them itself.
            return _comparisonFunc(x, y);
        }
    }
}
