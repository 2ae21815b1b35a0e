namespace Telmelia.BIM.ELLELIA.Account.Login;

/// <summary>
/// Values are implicit, so Canceled is default; reordering renumbers all.
/// </summary>
public enum UpdateResult
{
    Canceled,
    NotAvailable,
    Updating,
    Skipped,
    Failed
}
