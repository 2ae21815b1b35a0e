using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Transactions
{
    /// <summary>An open change to a document; disposing it without committing rolls it back.</summary>
    public interface ITransaction : IDisposable
    {
        TransactionStatus Commit();

        TransactionStatus RollBack();

        TransactionStatus GetStatus();
    }
}
