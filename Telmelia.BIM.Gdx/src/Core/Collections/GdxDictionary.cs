using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Telmelia.BIM.Gdx.Core.Op;

namespace Telmelia.BIM.Gdx.Core.Collections
{
    /// <summary>
    /// A Dictionary type which notifies about its changes.
    /// </summary>
    /// <typeparam name="TKey">The type for keys.</typeparam>
    /// <typeparam name="TValue">The type for values.</typeparam>
    public sealed class GdxDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, IChangeable,
        ISupportsOperationScope
    {
        /// <summary>
        /// Adding and Removing fire before the data changes, Added and Removed after it. Changed
        /// fires once when the outermost operation scope that made a change closes.
        /// </summary>
        public event Action<GdxDictionary<TKey, TValue>, TKey, TValue> OnAdding;
        public event Action<GdxDictionary<TKey, TValue>, TKey, TValue> OnAdded;
        public event Action<GdxDictionary<TKey, TValue>, TKey, TValue> OnRemoving;
        public event Action<GdxDictionary<TKey, TValue>, TKey, TValue> OnRemoved;
        public event Action<GdxDictionary<TKey, TValue>> OnClearing;
        public event Action<GdxDictionary<TKey, TValue>> OnCleared;
        public event Action<IChangeable> Changed;

        /// <summary>
        /// The underlying data.
        /// </summary>
        private readonly IDictionary<TKey, TValue> _data;

        /// <summary>
        /// A <see cref="OperationBase"/> to manage atomic operations.
        /// </summary>
        private readonly OperationBase _opBase = new OperationBase();

        /// <summary>
        /// Scope batching raises Done, and this handler forwards it as Changed.
        /// </summary>
        public GdxDictionary()
        {
            _data = new Dictionary<TKey, TValue>();

            // Emit aggregated changed event.
            _opBase.Done += () =>
            {
                Changed?.Invoke(this);
            };
        }

        public void Add(TKey key, TValue value)
        {
            // The Automatic scope means every call counts as a change, and Changed fires when the
            // outermost scope closes.
            using (AcquireOperationScope(OperationBehavior.Automatic))
            {
                OnAdding?.Invoke(this, key, value);

                _data.Add(key, value);

                OnAdded?.Invoke(this, key, value);
            }
        }

        public int Remove(Predicate<TKey> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException(nameof(match));
            }

            // Keys are collected first because a dictionary cannot be modified while its keys are
            // being enumerated. The method returns the number of keys removed.
            var filtered = _data.Keys.Where(match.Invoke).ToArray();

            using (AcquireOperationScope(OperationBehavior.Manual))
            {
                foreach (var key in filtered)
                {
                    Remove(key);
                }
            }

            return filtered.Length;
        }

        public bool Remove(TKey key)
        {
            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                var found = _data.TryGetValue(key, out var value);

                // OnRemoving fires even for a missing key, with the default value.
                OnRemoving?.Invoke(this, key, value);

                _data.Remove(key);

                // Only an actual removal sets the scope and raises OnRemoved.
                if (!found)
                {
                    return false;
                }

                scope.Set();
                OnRemoved?.Invoke(this, key, value);
                return true;
            }
        }

        /// <summary>
        /// Clears all data.
        /// </summary>
        public void Clear()
        {
            // Set is called only when something was there to clear, so clearing an empty
            // dictionary raises no Changed. OnClearing and OnCleared fire either way.
            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                if (Count > 0)
                {
                    scope.Set();
                }

                OnClearing?.Invoke(this);

                _data.Clear();

                OnCleared?.Invoke(this);
            }
        }


        public bool TryGetValue(TKey key, out TValue value)
        {
            return _data.TryGetValue(key, out value);
        }

        /// <summary>
        /// Checks whether the <see cref="GdxDictionary{TKey,TValue}"/> contains an item.
        /// </summary>
        /// <param name="key">The key to check for.</param>
        /// <returns>Whether the <see cref="GdxDictionary{TKey,TValue}"/> contains the item.</returns>
        public bool Contains(TKey key)
        {
            return _data.ContainsKey(key);
        }

        /// <summary>
        /// Fetches the keys.
        /// </summary>
        public IEnumerable<TKey> Keys => _data.Keys;

        /// <summary>
        /// Fetches the values.
        /// </summary>
        public IEnumerable<TValue> Values => _data.Values;

        /// <see cref="IEnumerable{T}"/>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        /// <see cref="IEnumerable"/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// Offers an operator-like access to data.
        /// </summary>
        /// <param name="key">The key to access.</param>
        /// <returns>The value corresponding to the key.</returns>
        /// <exception cref="KeyNotFoundException" />
        public TValue this[TKey key]
        {
            get => _data[key];

            set
            {
                // The Automatic scope counts every assignment as a change, even when the same
                // value is stored again.
                using (AcquireOperationScope(OperationBehavior.Automatic))
                {
                    // Replacing a value raises Removing for the old value, then Adding, Added, and
                    // finally Removed for the old value.
                    var overwritten = _data.TryGetValue(key, out var oldValue);

                    if (overwritten)
                    {
                        OnRemoving?.Invoke(this, key, oldValue);
                    }

                    OnAdding?.Invoke(this, key, value);

                    _data[key] = value;

                    OnAdded?.Invoke(this, key, value);

                    if (overwritten)
                    {
                        OnRemoved?.Invoke(this, key, oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the amount of elements contained.
        /// </summary>
        public int Count => _data.Count;

        /// <summary>
        /// Nested scopes let callers batch several edits into one Changed. For example, two Adds
        /// inside one outer scope give one Changed.
        /// </summary>
        public IOperationScope AcquireOperationScope(OperationBehavior behavior)
        {
            return _opBase.Acquire(behavior);
        }
    }
}
