namespace Telmelia.BIM.ELLELIA.Account.Login;

/// <summary>
/// Demo is zero, so an unset LicensingType reads as Demo.
/// </summary>
public enum LicensingType
{
    /// <summary>
    /// No License Required (Demo Mode)
    /// </summary>
    Demo = 0,

    /// <summary>
    /// No License
    /// </summary>
    NoLicense = 1,

    /// <summary>
    /// License
    /// </summary>
    Licensed = 2,

    /// <summary>
    /// Signed in with an activated account; the licence is still to be confirmed by a trial.
    /// </summary>
    RequiresTrial = 3,

    /// <summary>
    /// Signed in with an account that is not activated (trial use).
    /// </summary>
    Trial = 4,

    /// <summary>
    /// Signed in with a commercial account.
    /// </summary>
    Commercial = 5,

    /// <summary>
    /// Signed in with an academic account.
    /// </summary>
    Academic = 6,

    /// <summary>
    /// The login path's name for <see cref="NoLicense"/>.
    /// </summary>
    Unlicensed = NoLicense
}
