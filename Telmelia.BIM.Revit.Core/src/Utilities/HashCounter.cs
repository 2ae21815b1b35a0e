using System;
using System.Collections;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.Utilities
{
	/// <summary>
	/// Takes anything that can produce an integer hash and builds a counter with the given hashes, thus it does not matter if the hash is not unique, elements with same hash share counter
	/// </summary>
	public sealed class HashCounter<T> : IEnumerable<KeyValuePair<T, int>>
	{
		/// <summary>
		/// Counts are keyed by the comparer's equality, so items it considers equal share one
		/// counter.
		/// </summary>
		private readonly Dictionary<T, int> _items;

		public HashCounter() : this(EqualityComparer<T>.Default)
		{
		}

		public HashCounter(IEqualityComparer<T> equalityComparer)
		{
			if(equalityComparer == null)
				throw new ArgumentNullException(nameof(equalityComparer));

			_items = new Dictionary<T, int>(equalityComparer);
		}

		/// <summary>
		/// Null items throw here and in Count. The first Increase stores 1.
		/// </summary>
		public void Increase(T item)
		{
			if(item == null)
				throw new ArgumentNullException(nameof(item));

			_items[item] = Count(item) + 1;
		}

		/// <summary>
		/// An item never increased counts as 0, and Clear returns every item to 0.
		/// </summary>
		public int Count(T item)
		{
			if(item == null)
				throw new ArgumentNullException(nameof(item));

			if(!_items.TryGetValue(item, out var countValue))
				return 0;

			return countValue;
		}

		public void Clear()
		{
			_items.Clear();
		}

		public IEnumerator<KeyValuePair<T, int>> GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<T, int>>)_items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
