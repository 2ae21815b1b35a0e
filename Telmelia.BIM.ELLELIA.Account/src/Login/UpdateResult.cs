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
    Failed,

    // Names the login path (023 LoginFactory, LoginInformationFactory) uses for the same results.
    Close = Canceled,
    NoUpdateAvailable = NotAvailable,
    Update = Updating,
    Skip = Skipped,
    Error = Failed
}
