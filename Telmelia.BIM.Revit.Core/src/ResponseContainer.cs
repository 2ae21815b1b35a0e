namespace Telmelia.BIM.Revit.Core;

/// <summary>
/// Ordered from least to most severe.
/// </summary>
public enum ResponseSeverity
{
    Notice,
    Warning,
    Alert,

    // The names the dialogs and the plug-in handler use for the same severities.
    None = Notice,
    Pass = Notice,
    Minor = Warning,
    Major = Alert,
    Error = Alert
}

public enum ResponseResult
{
    Succeeded,
    Cancelled,
    Failed,

    // The names the plug-in handler uses for the same results.
    Successful = Succeeded,
    Success = Succeeded,
    Ok = Succeeded,
    Canceled = Cancelled,
    Cancel = Cancelled,
    Abort = Cancelled,
    Error = Failed,
    Failure = Failed,
    ErrorNoResult = Failed
}
