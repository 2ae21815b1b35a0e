namespace Telmelia.BIM.ELLELIA.Account;

/// <summary>
/// Service Connection Error Type
/// </summary>
public enum ServiceConnectionErrorType
{
    /// <summary>
    /// Numbers are explicit, so keep them when adding kinds; None is zero and the default.
    /// </summary>
    None = 0,

    //No License Management Connection
    NoLicenseManagementConnection = 1,

    //No Internet Connection
    NoInternetConnection = 2,

    //No ODID Connection
    NoOdidConnection = 3,

    //Check Update Failed
    UpdateCheckFailed = 4,

    //Communication Failed
    CommunicationFailed = 5,

    //Login Failed
    LoginFailed = 6,

    //Update Check Ended Unexpectedly
    UnexpectedError = 7,

    //Update Download Failed
    UpdateError = 8
}
