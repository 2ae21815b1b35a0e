using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Telmelia.BIM.Gdx.Core.Op;

namespace Telmelia.BIM.Gdx.Core.Collections
{
    /// <summary>
    /// A list which can be modifed.
    /// </summary>
    /// <typeparam name="TData">The type of data to store.</typeparam>
    public sealed class GdxList<TData> : IEnumerable<TData>, IChangeable, ISupportsOperationScope
    {
        /// <summary>
        /// Adding and Removing fire before the list changes, Added and Removed after it. Changed
        /// fires once per outermost scope that changed something.
        /// </summary>
        public event Action<GdxList<TData>, TData> OnAdding;
        public event Action<GdxList<TData>, TData> OnAdded;
        public event Action<GdxList<TData>, TData> OnRemoving;
        public event Action<GdxList<TData>, TData> OnRemoved;
        public event Action<IChangeable> Changed;

        private readonly List<TData> _data = new List<TData>();

        /// <summary>
        /// A <see cref="OperationBase"/> to manage atomic operations.
        /// </summary>
        private readonly OperationBase _opBase = new OperationBase();

        public GdxList()
        {
            // Scope batching raises Done, and this handler forwards it as Changed.
            _opBase.Done += () =>
            {
                Changed?.Invoke(this);
            };
        }

        /// <summary>
        /// Gets the data enumerator.
        /// </summary>
        /// <returns>A enumerator for the data..</returns>
        public IEnumerator<TData> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        /// <summary>
        /// Gets the data enumerator.
        /// </summary>
        /// <returns>A enumerator for the data..</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds anew <see cref="TData"/>.
        /// </summary>
        /// <param name="data">Data to insert.</param>
        /// <returns>A number to identify the position and to remove the entry using <see cref="Delete(int)"/>.</returns>
        public int Add(TData data)
        {
            using (AcquireOperationScope(OperationBehavior.Automatic))
            {
                OnAdding?.Invoke(this, data);

                _data.Add(data);

                OnAdded?.Invoke(this, data);

                // The returned index is the new last position. It shifts when earlier items are
                // removed.
                return Count - 1;
            }
        }

        /// <summary>
        /// Adds <see cref="TData"/> items to the list.
        /// </summary>
        /// <param name="data">>New data to add.</param>
        /// <returns>A number of indexes where the data can be found and removed using <see cref="Delete(int)"/>.</returns>
        public int[] Add(IEnumerable<TData> data)
        {
            return Add(data.ToArray());
        }

        /// <summary>
        /// Adds <see cref="TData"/> items to the list.
        /// </summary>
        /// <param name="data">>New data to add.</param>
        /// <returns>A number of indexes where the data can be found and removed using <see cref="Delete(int)"/>.</returns>
        public int[] Add(params TData[]  data)
        {
            using (AcquireOperationScope(OperationBehavior.Automatic))
            {
                // ToArray runs the Adds inside the scope, so they batch into one Changed. For
                // example, adding 5 items to a list of 3 returns 3, 4, 5, 6, 7.
                return data.Select(Add).ToArray();
            }
        }

        /// <summary>
        /// Removes a data from the list.
        /// </summary>
        /// <param name="index">Index of data to remove.</param>
        public void Delete(int index)
        {
            using (AcquireOperationScope(OperationBehavior.Automatic))
            {
                // Reading the item first lets both events report the element that is removed.
                var data = _data[index];

                OnRemoving?.Invoke(this, data);

                _data.RemoveAt(index);

                OnRemoved?.Invoke(this, data);
            }
        }

        /// <summary>
        /// Finds the first instance of an item and deletes it.
        /// </summary>
        /// <param name="data">The instance to remove.</param>
        /// <returns>Whether an instance was removed.</returns>
        public bool Remove(TData data)
        {
            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                // IndexOf uses default equality, and only the first match is removed.
                var idx = _data.IndexOf(data);

                if (idx >= 0)
                {
                    OnRemoving?.Invoke(this, data);

                    _data.RemoveAt(idx);

                    OnRemoved?.Invoke(this, data);

                    scope.Set();

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Removes an amount of data from the list.
        /// </summary>
        /// <param name="match">A predicate to check on items to remove.</param>
        /// <returns>The number of items removed.</returns>
        public int Remove(Predicate<TData> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException(nameof(match));
            }

            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                var count = Count;

                // Walks backward so that the shift caused by Delete does not skip elements. For
                // example, in [a, b, c] with a and c matching, index 2 is removed, then index 0.
                for (var i = Count - 1; i >= 0; i--)
                {
                    if (match.Invoke(_data[i]))
                    {
                        Delete(i);
                    }
                }

                if (count != Count)
                {
                    scope.Set();
                }

                // Returns the number of items removed.
                return count - Count;
            }
        }

        /// <summary>
        /// Clears all data.
        /// </summary>
        public void Clear()
        {
            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                if (Count > 0)
                {
                    scope.Set();
                }

                // The snapshot lets OnRemoved still report every item after the list has been
                // cleared.
                var datas = _data.ToArray();

                foreach (var data in datas)
                {
                    OnRemoving?.Invoke(this, data);
                }

                _data.Clear();

                foreach (var data in datas)
                {
                    OnRemoved?.Invoke(this, data);
                }
            }
        }

        /// <summary>
        /// Offers an <see cref="ICollection{T}"/>-like interface.
        /// </summary>
        /// <param name="idx">Index of data to access.</param>
        public TData this[int idx]
        {
            get => _data[idx];

            set
            {
                var previous = _data[idx];
                
                // This is reference equality only. A value type is boxed and never compares equal,
                // so assigning one always notifies.
                if (ReferenceEquals(previous, value))
                {
                    return;
                }

                using (AcquireOperationScope(OperationBehavior.Automatic))
                {
                    // The old item gets Removing first and Removed last, around the Adding and
                    // Added events for the new one.
                    OnRemoving?.Invoke(this, previous);

                    OnAdding?.Invoke(this, value);

                    _data[idx] = value;

                    OnAdded?.Invoke(this, value);

                    OnRemoved?.Invoke(this, previous);
                }
            }
        }

        /// <summary>
        /// Fetches the amount of elements contained.
        /// </summary>
        public int Count => _data.Count;

        public IOperationScope AcquireOperationScope(OperationBehavior behavior)
        {
            return _opBase.Acquire(behavior);
        }
    }
}
