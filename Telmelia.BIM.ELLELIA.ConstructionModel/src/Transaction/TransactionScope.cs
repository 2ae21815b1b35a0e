/*
 * Pairs a TransactionHandler with one transaction it created, for use in a using block. Disposing
 * neither commits nor discards; it throws if the transaction is still on the handler's stack, so
 * Commit or Discard must come first.
 */
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Transaction
{
    public sealed class TransactionScope<T> : IDisposable
    {
        private bool _disposed;

        public TransactionHandler<T> TransactionHandler { get; }

        public Transaction Transaction { get; }

        public TransactionScope(TransactionHandler<T> transactionHandler, Transaction transaction)
        {
            TransactionHandler = transactionHandler ?? throw new ArgumentNullException(nameof(transactionHandler));
            Transaction = transaction ?? throw new ArgumentNullException(nameof(transaction));
        }

        /// <summary>
        /// Determines whether this transaction scope is pending..
        /// </summary>
        /// <returns>
        ///   <code>true</code> if [is pending]; otherwise, <code>false</code>.
        /// </returns>
        public bool IsPending()
        {
            // True while the transaction is anywhere in the handler's stack, not only on top.
            return TransactionHandler.IsPending(Transaction.UniqueIdentifier);
        }

        void IDisposable.Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Set before the check, so a second Dispose returns quietly even after the first
            // threw.
            _disposed = true;

            if (IsPending())
            {
                throw new InvalidOperationException("It is required to close the pending transaction.");
            }
        }
    }
}
