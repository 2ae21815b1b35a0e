// Replacement for Xbim.Common (not the real Xbim library): the base of every entity, holding attribute values
// and logging each change in the model's open transaction so a rollback can undo it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Xbim.Common
{
    public abstract class PersistEntity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// The number the entity gets in the STEP file (#label).
        /// </summary>
        public int EntityLabel { get; internal set; }

        public IModel Model => Store;

        internal EntityStore Store { get; set; }

        protected T GetValue<T>([CallerMemberName] string name = null)
        {
            return _values.TryGetValue(name, out object value) && value != null ? (T)value : default;
        }

        protected void SetValue<T>(T value, [CallerMemberName] string name = null)
        {
            bool had = _values.TryGetValue(name, out object old);
            Store.LogChange(() =>
            {
                if (had) _values[name] = old;
                else _values.Remove(name);
            });
            _values[name] = value;
        }

        /// <summary>
        /// Aggregates are created empty on first access; adding to them is a logged change.
        /// </summary>
        protected ItemSet<T> GetSet<T>([CallerMemberName] string name = null)
        {
            if (!_values.TryGetValue(name, out object set))
            {
                set = new ItemSet<T>(this, null);
                _values[name] = set;
            }
            return (ItemSet<T>)set;
        }

        /// <summary>
        /// A list of lists (e.g. point coordinates); GetAt creates the inner lists on demand.
        /// </summary>
        protected ItemSet<ItemSet<T>> GetNestedSet<T>([CallerMemberName] string name = null)
        {
            if (!_values.TryGetValue(name, out object set))
            {
                set = new ItemSet<ItemSet<T>>(this, () => new ItemSet<T>(this, null));
                _values[name] = set;
            }
            return (ItemSet<ItemSet<T>>)set;
        }

        internal void LogChange(Action undo) => Store.LogChange(undo);
    }

    /// <summary>
    /// An EXPRESS aggregate (SET or LIST) owned by an entity.
    /// </summary>
    public sealed class ItemSet<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly PersistEntity _owner;
        private readonly Func<T> _createItem;

        internal ItemSet(PersistEntity owner, Func<T> createItem)
        {
            _owner = owner;
            _createItem = createItem;
        }

        public int Count => _items.Count;

        public void Add(T item)
        {
            _owner.LogChange(() => _items.RemoveAt(_items.Count - 1));
            _items.Add(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        internal void Replace(IEnumerable<T> items)
        {
            List<T> old = new List<T>(_items);
            _owner.LogChange(() =>
            {
                _items.Clear();
                _items.AddRange(old);
            });
            _items.Clear();
            _items.AddRange(items);
        }

        /// <summary>
        /// Returns the item at the index; for nested lists the missing inner lists up to it are added.
        /// </summary>
        public T GetAt(int index)
        {
            if (_createItem != null)
            {
                while (_items.Count <= index)
                {
                    Add(_createItem());
                }
            }
            return _items[index];
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The explicit attributes an entity class adds to those of its base class, in the order of the
    /// IFC4 schema. A name without a property is written as unset ($); "Name=text" writes text as it
    /// is (e.g. "Dimensions=*" for a derived attribute).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ExpressAttributesAttribute : Attribute
    {
        public ExpressAttributesAttribute(params string[] names)
        {
            Names = names;
        }

        public string[] Names { get; }
    }

    /// <summary>
    /// A value of an EXPRESS defined type (a measure, label...). Inside a SELECT it is written with
    /// its type name, e.g. IFCPOSITIVERATIOMEASURE(0.5).
    /// </summary>
    public interface IExpressValueType
    {
        string ExpressTypeName { get; }

        string ToStepValue();
    }
}
