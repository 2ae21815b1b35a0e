/*
 * Compares values by a key taken from each one, using the key's own Equals and GetHashCode, so
 * values with equal keys hash and compare alike.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.Utilities
{
	/// <summary>
	/// Custom comparer accepting delegate key fetch function for IEqualityComparer. Reusing a key's equality comparer
	/// </summary>
	public sealed class DelegateKeyEqualityComparer<TValue, TKey> : IEqualityComparer<TValue> where TKey : IEquatable<TKey>
	{
		private readonly Func<TValue, TKey> _keyEqualityFunc;

		public DelegateKeyEqualityComparer(Func<TValue, TKey> keyEqualityFunc)
		{
			_keyEqualityFunc = keyEqualityFunc ?? throw new ArgumentNullException(nameof(keyEqualityFunc));
		}

		public bool Equals(TValue x, TValue y)
		{
			// With the key selector p => p.Id, two objects with Id 7 are equal whatever their
			// other fields hold.
			return _keyEqualityFunc.Invoke(x).Equals(_keyEqualityFunc.Invoke(y));
		}

		public int GetHashCode(TValue obj)
		{
			var key = _keyEqualityFunc.Invoke(obj);
			// A null key hashes to 0.
			if (key == null)
				return 0;
			else
				return key.GetHashCode();

		}

	}
}
