using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Transactions
{
    /// <summary>Opens changes to a document.</summary>
    public static class TransactionFactory
    {
        /// <summary>
        /// Opens a change wherever the caller stands: a transaction of its own, or, when one is open on the document
        /// already, a sub-transaction within it.
        /// </summary>
        public static ITransaction CreateGeneralTransaction(Document document, string name)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            return document.IsModifiable ? (ITransaction)new SubTransactionWrapper(document) : CreateOpenTransaction(document, name);
        }

        /// <summary>Opens a transaction of its own; no other may be open on the document.</summary>
        public static ITransaction CreateOpenTransaction(Document document, string name)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            return new TransactionWrapper(document, name ?? string.Empty);
        }

        private sealed class TransactionWrapper : ITransaction
        {
            private readonly Transaction _transaction;

            public TransactionWrapper(Document document, string name)
            {
                _transaction = new Transaction(document, name);
                _transaction.Start();
            }

            public TransactionStatus Commit() => _transaction.Commit();

            public TransactionStatus RollBack() => _transaction.RollBack();

            public TransactionStatus GetStatus() => _transaction.GetStatus();

            public void Dispose() => _transaction.Dispose();
        }

        private sealed class SubTransactionWrapper : ITransaction
        {
            private readonly SubTransaction _subTransaction;

            public SubTransactionWrapper(Document document)
            {
                _subTransaction = new SubTransaction(document);
                _subTransaction.Start();
            }

            public TransactionStatus Commit() => _subTransaction.Commit();

            public TransactionStatus RollBack() => _subTransaction.RollBack();

            public TransactionStatus GetStatus() => _subTransaction.GetStatus();

            public void Dispose() => _subTransaction.Dispose();
        }
    }
}
