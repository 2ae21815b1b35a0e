namespace Telmelia.BIM.ELLELIA.ConstructionModel.Transaction;

/// <summary>
/// Top-level or nested transaction.
/// </summary>
public enum TransactionType
{
    MainTransaction,
    SubTransaction,

    // TransactionHandler names the first transaction on an empty stack Root and every one opened
    // inside it Nested.
    Root = MainTransaction,
    Nested = SubTransaction
}
