using Telmelia.BIM.Shared.Observable;
using Telmelia.BIM.Shared.Translations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Transaction
{
    /// <summary>
    /// Represents the transaction handler.
    /// </summary>
    public sealed class TransactionHandler<T> : IObservable<T>, IEnumerable<Transaction>
    {
        /// <summary>
        /// Subscribers only receive notifications when the outermost transaction commits; nested
        /// commits never reach them directly.
        /// </summary>
        private readonly ObserverManager<T> _observers = new ObserverManager<T>();
        /// <summary>
        /// Top of the stack is the innermost open transaction; Create pushes, Commit and Discard
        /// pop, so they must be called in reverse order of creation.
        /// </summary>
        private readonly Stack<TransactionState<T>> _transactionStates = new Stack<TransactionState<T>>();

        /// <summary>
        /// Creates a scoped transaction.
        /// </summary>
        /// <param name="message">The message. It can be formats: Simple.</param>
        /// <returns>Returns the transaction scope.</returns>
        /// <exception cref="ArgumentNullException">message</exception>
        /// <exception cref="ArgumentException">Pending scoped transactions can be only closed on the same managing thread.</exception>
        public TransactionScope<T> CreateScoped(string message)
        {
            return CreateScoped(TranslatedText.FromString(message));
        }

        /// <summary>
        /// Creates a scoped transaction.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>Returns the transaction scope.</returns>
        /// <exception cref="ArgumentNullException">message</exception>
        /// <exception cref="ArgumentException">Pending scoped transactions can be only closed on the same managing thread.</exception>
        public TransactionScope<T> CreateScoped(TranslatedText message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));

            // The transaction is pushed here, before the scope exists, so the scope only checks on
            // dispose that it was closed and never closes it itself.
            Transaction transaction = Create(message);
            return new TransactionScope<T>(this, transaction);
        }

        /// <summary>
        /// Creates a transaction.
        /// </summary>
        /// <param name="message">The message. It can be formats: Simple.</param>
        /// <returns>Returns the transaction.</returns>
        /// <exception cref="ArgumentNullException">message</exception>
        public Transaction Create(TranslatedText message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));

            // Only the first transaction opened on an empty stack is Root; every one opened while
            // another is pending is Nested.
            TransactionType type = _transactionStates.Count == 0
                ? TransactionType.Root
                : TransactionType.Nested;
            var transaction = new Transaction(message, type);
            var transactionState = new TransactionState<T>(transaction);
            _transactionStates.Push(transactionState);

            return transaction;
        }

        /// <summary>
        /// Gets the current transaction.
        /// </summary>
        /// <returns>Returns the current transaction.</returns>
        public Transaction? Current { get { return _transactionStates.Count == 0 ? null : _transactionStates.Peek().Transaction; } }

        /// <summary>
        /// Determines whether a any transaction is pending.
        /// </summary>
        /// <returns>If a transaction is pending returns <code>true</code>, otherwise <code>false</code></returns>
        public bool IsPending()
        {
            return _transactionStates.Count > 0;
        }

        /// <summary>
        /// Determines whether a transaction is pending.
        /// </summary>
        /// <param name="uniqueIdentifier">The uniqueIdentifier.</param>
        /// <returns>If the current transaction is pending returns <code>true</code>, otherwise <code>false</code></returns>
        public bool IsPending(Guid uniqueIdentifier)
        {
            // Searches the whole stack, so a scope whose transaction is still nested under others
            // also counts as pending.
            return _transactionStates.Select(transactionState => transactionState.Transaction.UniqueIdentifier)
                .Any(uniqueIdentifier.Equals);
        }

        /// <summary>
        /// Commits the current transaction. If it is a root transaction all pending notifications
        /// are send to the whole observers.
        /// </summary>
        /// <exception cref="InvalidOperationException">It is required to have a pending transaction.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// This method can only called if there is a pending transaction.
        /// In detail, this method should be used if <code>IsPending</code> is <code>true</code>.
        /// </exception>
        public void Commit()
        {
            if (_transactionStates.Count == 0)
            {
                ThrowRequirePending();
                return;
            }

            // Popping happens before the empty check, so a transaction without notifications is
            // still closed.
            TransactionState<T> transactionState = _transactionStates.Pop();

            // An empty transaction neither reaches subscribers nor triggers OnCompleted.
            if (transactionState.Notifications.Count == 0)
            {
                return;
            }

            if (_transactionStates.Count > 0)
            {
                // A nested commit hands its notifications to its parent in order; they are sent
                // only if every enclosing transaction commits too, and a later Discard of a parent
                // drops them.
                _transactionStates.Peek().Notifications.AddRange(transactionState.Notifications);
                return;
            }

            foreach (T notification in transactionState.Notifications)
            {
                // Reached only for the root transaction, once the stack is empty, so subscribers
                // see the batch in the order Notify was called.
                _observers.OnNext(notification);
            }

            // OnCompleted follows every root commit that had notifications, marking the end of
            // that batch rather than the end of the stream.
            _observers.OnCompleted();
        }

        /// <summary>
        /// Discards the current transaction.
        /// </summary>
        /// <exception cref="InvalidOperationException">It is required to have a pending transaction.</exception>
        public void Discard()
        {
            if (_transactionStates.Count > 0)
            {
                // Discarding drops this transaction's notifications, including any merged in from
                // committed nested transactions.
                _transactionStates.Pop();
                return;
            }

            ThrowRequirePending();
        }

        /// <summary>
        /// Adds a notification to the current transaction.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <exception cref="ArgumentNullException">notification</exception>
        public void Notify(T notification)
        {
            if (notification == null) throw new ArgumentNullException(nameof(notification));

            if (_transactionStates.Count > 0)
            {
                _transactionStates.Peek().Notifications.Add(notification);
            }
            else
            {
                // Notifications outside a transaction are rejected, not sent straight to
                // subscribers.
                ThrowRequirePending();
            }
        }

        /// <summary>
        /// Requires a pending transaction.
        /// </summary>
        /// <exception cref="InvalidOperationException">It is required to have a pending transaction.</exception>
        public void RequirePending()
        {
            if (!IsPending())
                ThrowRequirePending();
        }

        /// <summary>
        /// Throws an exception if an operation requires a pending transaction but there isn't.
        /// </summary>
        /// <exception cref="InvalidOperationException">It is required to have a pending transaction.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ThrowRequirePending()
        {
            throw new InvalidOperationException("It is required to have a pending transaction.");
        }

        /// <summary>
        /// Subscribes an observer.
        /// </summary>
        /// <param name="observer">The observer to subscribe.</param>
        /// <returns>Returns the subscribing object to unsubscribe the observer.</returns>
        /// <exception cref="ArgumentNullException">observer</exception>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));

            return _observers.Subscribe(observer);
        }

        /// <summary>
        /// Gets the transactions basing on order which were opened.
        /// </summary>
        /// <returns>Returns a transaction enumerator.</returns>
        public IEnumerator<Transaction> GetEnumerator()
        {
            // Stack enumeration yields the innermost transaction first and the root last.
            return _transactionStates.Select(transactionState => transactionState.Transaction).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
