// Replacement for Xbim.Common (not the real Xbim library): the in-memory instance table with its transactions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xbim.Common
{
    /// <summary>
    /// Holds every entity of a model in creation order, with labels counted up from 1. Entities can
    /// be created or changed only while the single open transaction exists. Each change logs an
    /// undo action: RollBack runs these newest first, and Commit drops them. New&lt;T&gt; sets the
    /// store and label and logs the removal. It then calls EntityCreated before the caller's
    /// initialiser runs. Dispose rolls back an open transaction and empties the list, and after
    /// that creation and changes throw.
    /// </summary>
    internal sealed class EntityStore : IModel, IEntityCollection
    {
        private readonly List<PersistEntity> _entities = new List<PersistEntity>();
        private Transaction _transaction;
        private int _nextLabel = 1;
        private bool _disposed;

        /// <summary>
        /// Called for every new entity before the caller's initialiser runs.
        /// </summary>
        internal Action<PersistEntity> EntityCreated { get; set; }

        public IEntityCollection Instances => this;

        internal bool InTransaction => _transaction != null;

        public ITransaction BeginTransaction(string name)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(EntityStore));
            if (_transaction != null)
            {
                throw new InvalidOperationException($"Transaction '{_transaction.Name}' is still open; nested transactions are not supported.");
            }
            _transaction = new Transaction(this, name);
            return _transaction;
        }

        public T New<T>() where T : PersistEntity, new() => New<T>(null);

        public T New<T>(Action<T> init) where T : PersistEntity, new()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(EntityStore));
            if (_transaction == null)
            {
                throw new InvalidOperationException($"{typeof(T).Name} can only be created inside a transaction.");
            }

            T entity = new T { Store = this, EntityLabel = _nextLabel++ };
            _entities.Add(entity);
            LogChange(() => _entities.Remove(entity));

            EntityCreated?.Invoke(entity);
            init?.Invoke(entity);
            return entity;
        }

        public IEnumerable<T> OfType<T>() => _entities.OfType<T>();

        public IEnumerator<PersistEntity> GetEnumerator() => _entities.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void LogChange(Action undo)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(EntityStore));
            if (_transaction == null)
            {
                throw new InvalidOperationException("Entities can only be changed inside a transaction.");
            }
            _transaction.Undo.Add(undo);
        }

        internal bool Contains(PersistEntity entity) => _entities.Contains(entity);

        internal void Dispose()
        {
            _transaction?.RollBack();
            _entities.Clear();
            _disposed = true;
        }

        private sealed class Transaction : ITransaction
        {
            private readonly EntityStore _store;

            public Transaction(EntityStore store, string name)
            {
                _store = store;
                Name = name;
            }

            public string Name { get; }

            public List<Action> Undo { get; } = new List<Action>();

            private bool IsOpen => ReferenceEquals(_store._transaction, this);

            public void Commit()
            {
                if (!IsOpen) throw new InvalidOperationException($"Transaction '{Name}' is already closed.");
                Undo.Clear();
                _store._transaction = null;
            }

            /// <summary>
            /// Undoes every change of the transaction, newest first (new entities leave the model).
            /// </summary>
            public void RollBack()
            {
                if (!IsOpen) throw new InvalidOperationException($"Transaction '{Name}' is already closed.");
                for (int i = Undo.Count - 1; i >= 0; i--)
                {
                    Undo[i]();
                }
                Undo.Clear();
                _store._transaction = null;
            }

            public void Dispose()
            {
                if (IsOpen)
                {
                    RollBack();
                }
            }
        }
    }
}
