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
    Licensed = 2
}
