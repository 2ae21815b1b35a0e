/*
 * Pairs one open transaction with the notifications queued under it. On Commit, TransactionHandler
 * hands this list to the parent state or to the observers.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Transaction
{
    public sealed class TransactionState<T>
    {
        public Transaction Transaction { get; }

        public List<T> Notifications { get; } = [];

        public TransactionState(Transaction transaction)
        {
            Transaction = transaction ?? throw new ArgumentNullException(nameof(transaction));
        }
    }
}
