namespace Telmelia.BIM.ELLELIA.ConstructionModel.Transaction;

/// <summary>
/// Top-level or nested transaction.
/// </summary>
public enum TransactionType
{
    MainTransaction,
    SubTransaction
}
