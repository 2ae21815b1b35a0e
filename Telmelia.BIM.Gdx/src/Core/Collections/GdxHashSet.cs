using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Telmelia.BIM.Gdx.Core.Op;

namespace Telmelia.BIM.Gdx.Core.Collections
{
    /// <summary>
    /// A <see cref="HashSet{T}"/> which notifies about its changes.
    /// </summary>
    /// <typeparam name="TData">The type for values.</typeparam>
    public sealed class GdxHashSet<TData> : IEnumerable<TData>, IChangeable, ISupportsOperationScope
    {
        /// <summary>
        /// Adding and Removing fire before the set changes, Added and Removed after it. Changed
        /// fires once per outermost scope that changed something.
        /// </summary>
        public event Action<GdxHashSet<TData>, TData> OnAdding;
        public event Action<GdxHashSet<TData>, TData> OnAdded;
        public event Action<GdxHashSet<TData>, TData> OnRemoving;
        public event Action<GdxHashSet<TData>, TData> OnRemoved;
        public event Action<GdxHashSet<TData>> OnClearing;
        public event Action<GdxHashSet<TData>> OnCleared;
        public event Action<IChangeable> Changed;

        private readonly HashSet<TData> _data = new HashSet<TData>();

        /// <summary>
        /// A <see cref="OperationBase"/> to manage atomic operations.
        /// </summary>
        private readonly OperationBase _opBase = new OperationBase();

        public GdxHashSet()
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
        public void Add(TData data)
        {
            // OnAdding fires before the duplicate check, so it also fires for items already
            // present. OnAdded fires only for new items.
            OnAdding?.Invoke(this, data);

            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                if (_data.Add(data))
                {
                    scope.Set();
                    OnAdded?.Invoke(this, data);
                }
            }
        }

        /// <summary>
        /// Adds <see cref="TData"/> items to the set.
        /// </summary>
        /// <param name="data">>New data to add.</param>
        public void Add(IEnumerable<TData> data)
        {
            // The sequence is materialized first so it is enumerated only once.
            Add(data.ToArray());
        }

        /// <summary>
        /// Adds <see cref="TData"/> items to the set.
        /// </summary>
        /// <param name="data">>New data to add.</param>
        public void Add(params TData[]  data)
        {
            // The outer scope batches the inner Adds into one Changed. For example, adding 1, 1, 2
            // to an empty set gives three Adding events, two Added events and one Changed.
            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                var count = Count;

                foreach (var d in data)
                {
                    Add(d);
                }

                if (count != Count)
                {
                    scope.Set();
                }
            }
        }

        public bool Remove(TData data)
        {
            // OnRemoving fires even when the item is absent. OnRemoved fires only after an actual
            // removal.
            OnRemoving?.Invoke(this, data);

            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                var removed = _data.Remove(data);

                if (removed)
                {
                    scope.Set();
                    OnRemoved?.Invoke(this, data);
                }

                return removed;
            }
        }

        public int Remove(Predicate<TData> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException(nameof(match));
            }

            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                // Matches are captured before removal so both event passes report the same items.
                // The predicate therefore runs again inside RemoveWhere.
                var all = _data.Where(match.Invoke).ToArray();

                foreach (var item in all)
                {
                    OnRemoving?.Invoke(this, item);
                }

                var removed = _data.RemoveWhere(match);

                if (removed > 0)
                {
                    scope.Set();
                }

                foreach (var item in all)
                {
                    OnRemoved?.Invoke(this, item);
                }

                return removed;
            }
        }

        /// <summary>
        /// Clears all data.
        /// </summary>
        public void Clear()
        {
            using (var scope = AcquireOperationScope(OperationBehavior.Manual))
            {
                var before = Count;

                OnClearing?.Invoke(this);

                _data.Clear();

                // Only clearing a non-empty set counts as a change.
                if (before != Count)
                {
                    scope.Set();
                }

                OnCleared?.Invoke(this);
            }
        }

        /// <summary>
        /// Fetches the amount of elements contained.
        /// </summary>
        public int Count => _data.Count;


        /// <summary>
        /// Nested scopes let callers batch several edits into one Changed.
        /// </summary>
        public IOperationScope AcquireOperationScope(OperationBehavior behavior)
        {
            return _opBase.Acquire(behavior);
        }
    }
}
