namespace Telmelia.BIM.Revit.Core;

/// <summary>
/// Ordered from least to most severe.
/// </summary>
public enum ResponseSeverity
{
    Notice,
    Warning,
    Alert
}

public enum ResponseResult
{
    Succeeded,
    Cancelled,
    Failed
}
