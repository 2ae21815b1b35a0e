/*
 * Holds a translated message and a transaction type, each set once, plus an identifier unique to
 * the instance.
 */
using System;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Transaction;

public sealed class Transaction : IUniqueIdentifiable {
    public TranslatedText Message {
        get;
    }

    public TransactionType Type {
        get;
    }

    /// <summary>
    /// Generated per instance, so two transactions with equal message and type still differ in
    /// identifier.
    /// </summary>
    public Guid UniqueIdentifier {
        get;
    } = Guid.NewGuid();

    public Transaction(TranslatedText message, TransactionType type) {
        Message = message ?? throw new ArgumentNullException(nameof(message));
        Type = type;
    }
}
