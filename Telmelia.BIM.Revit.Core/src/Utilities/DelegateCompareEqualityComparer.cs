/*
 * Equality comparer driven entirely by a supplied predicate.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.Utilities
{
	/// <summary>
	/// Custom comparer accepting delegate equality comparison function for IEqualityComparer.
	/// </summary>
	public sealed class DelegateCompareEqualityComparer<T> : IEqualityComparer<T>
	{
		private readonly Func<T, T, bool> _compareEqualityFunc;

		public DelegateCompareEqualityComparer(Func<T, T, bool> compareEqualityFunc)
		{
			_compareEqualityFunc = compareEqualityFunc ?? throw new ArgumentNullException(nameof(compareEqualityFunc));
		}

		public bool Equals(T x, T y)
		{
			return _compareEqualityFunc.Invoke(x, y);
		}

		public int GetHashCode(T obj)
		{
			// Every value hashes to 0, so hash-based collections such as Dictionary or Distinct
			// put all items in one bucket and decide equality only through the delegate, which
			// makes lookups linear.
			return 0;
		}

	}
}
