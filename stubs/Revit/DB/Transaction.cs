// Stand-in for the Autodesk Revit API (not the real library): transactions, sub-transactions and transaction
// groups. Changes made while one is open are recorded; rolling back undoes them in reverse order, committing hands
// them to the enclosing scope (so a rolled-back group also undoes its committed transactions).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>What the three kinds of transaction share: a name, a status and the undo records of their changes.</summary>
    public abstract class TransactionScopeBase : IDisposable
    {
        private readonly List<Action> _undoRecords = new List<Action>();
        private readonly string _name;

        internal TransactionScopeBase(Document document, string name)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            _name = name ?? string.Empty;
        }

        internal Document Document { get; }

        internal TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;

        public TransactionStatus GetStatus() => Status;

        internal void Record(Action undo) => _undoRecords.Add(undo);

        internal void TakeOver(TransactionScopeBase inner) => _undoRecords.AddRange(inner._undoRecords);

        internal TransactionStatus StartScope()
        {
            if (Status != TransactionStatus.Uninitialized)
                throw new Exceptions.InvalidOperationException($"'{_name}' was already started.");

            Document.OpenScope(this);
            Status = TransactionStatus.Started;
            return Status;
        }

        internal TransactionStatus CommitScope()
        {
            EnsureStarted();
            Document.CloseScope(this, true);
            _undoRecords.Clear();
            Status = TransactionStatus.Committed;
            return Status;
        }

        internal TransactionStatus RollBackScope()
        {
            EnsureStarted();
            Document.CloseScope(this, false);
            Document.Undo(_undoRecords);

            _undoRecords.Clear();
            Status = TransactionStatus.RolledBack;
            return Status;
        }

        private void EnsureStarted()
        {
            if (Status != TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException($"'{_name}' is not open.");
        }

        /// <summary>A scope still open when disposed is rolled back.</summary>
        public void Dispose()
        {
            if (Status == TransactionStatus.Started)
                RollBackScope();
        }
    }

    /// <summary>Groups changes to a document; only while one is open can the document be changed.</summary>
    public class Transaction : TransactionScopeBase
    {
        public Transaction(Document document, string name) : base(document, name)
        {
        }

        public TransactionStatus Start() => StartScope();

        public TransactionStatus Commit() => CommitScope();

        public TransactionStatus RollBack() => RollBackScope();
    }

    /// <summary>A part of an open transaction that can be rolled back on its own.</summary>
    public class SubTransaction : TransactionScopeBase
    {
        public SubTransaction(Document document) : base(document, "SubTransaction")
        {
        }

        public TransactionStatus Start() => StartScope();

        public TransactionStatus Commit() => CommitScope();

        public TransactionStatus RollBack() => RollBackScope();
    }

    /// <summary>Bundles several transactions; rolling it back undoes all of them.</summary>
    public class TransactionGroup : TransactionScopeBase
    {
        public TransactionGroup(Document document, string name) : base(document, name)
        {
        }

        public TransactionStatus Start() => StartScope();

        /// <summary>Commits the group as one change (the stand-in keeps no undo history).</summary>
        public TransactionStatus Assimilate() => CommitScope();

        public TransactionStatus RollBack() => RollBackScope();
    }
}
