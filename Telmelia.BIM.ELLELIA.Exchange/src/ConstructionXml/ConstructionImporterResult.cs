/*
 * Pairs an import state with a user-facing message. Instances come only from CreateDefaultMessage,
 * which attaches an empty message to Unchanged and Changed and a translated message to Failed and
 * Partially.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

/// <summary>
///     ConstructionImporterResult
/// </summary>
public sealed class ConstructionImporterResult
{
    /// <summary>
    ///     Initializes a new instance of the ConstructionImporterResult class.
    /// </summary>
    /// <param name="importState"></param>
    /// <param name="message"></param>
    private ConstructionImporterResult(ConstructionImportState importState, string message)
    {
        ImportState = importState;
        // Null is rejected, so the states that have no text carry string.Empty instead.
        Message = message ?? throw new ArgumentNullException(nameof(message));
    }

    public ConstructionImportState ImportState { get; }

    public string Message { get; }

    /// <summary>
    ///     CreateDefaultMessage
    /// </summary>
    /// <param name="importState"></param>
    /// <returns></returns>
    public static ConstructionImporterResult CreateDefaultMessage(ConstructionImportState importState)
    {
        // The translation is fetched on every call, keyed by the German source text and two
        // numbers. A value outside the four named states, such as (ConstructionImportState)7,
        // reaches the discard arm and throws ArgumentOutOfRangeException.
        return importState switch
        {
            ConstructionImportState.Unchanged => new ConstructionImporterResult(
                ConstructionImportState.Unchanged, string.Empty),
            ConstructionImportState.Failed => new ConstructionImporterResult(ConstructionImportState.Failed,
                Framework.Translation.GlobalTranslation.Instance.Tx("Die gewählte Position konnte nicht geladen werden.",
                    900, 816)),
            ConstructionImportState.Partially => new ConstructionImporterResult(ConstructionImportState.Partially,
                Framework.Translation.GlobalTranslation.Instance.Tx(
                    "Die Position konnte nicht vollständig wiederhergestellt werden.", 900, 817)),
            ConstructionImportState.Changed => new ConstructionImporterResult(ConstructionImportState.Changed,
                string.Empty),
            _ => throw new ArgumentOutOfRangeException(nameof(importState), importState, null)
        };
    }
}
