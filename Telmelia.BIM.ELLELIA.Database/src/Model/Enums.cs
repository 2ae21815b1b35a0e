namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// Represents the characteristics of a PlanchaiReport geometry relation.
/// </summary>
public enum RelationSize {

    /// <summary>
    /// This property cannot be used to sort.
    /// </summary>
    None,

    /// <summary>
    /// The values after None describe which part of a relation the size refers to.
    /// </summary>
    BaseProfile,
    Left,
    Right,
    Full,
}

/// <summary>
/// Represents the given licensed level(s) for <see cref="ELLELIA"/>.
/// </summary>
[Flags]
public enum LicenseFlag {

    /// <summary>
    /// Indicates that the license could not be determined.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Indicates that the <see cref="ELLELIA"/> instance is using limited functionality in demo mode.
    /// </summary>
    Demo = 1 << 0,

    /// <summary>
    /// Indicates that the <see cref="ELLELIA"/> instance has a valid license.
    /// </summary>
    Licensed = 1 << 1,
}
