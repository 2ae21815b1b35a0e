using System;

namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Flags, so Demo and Licensed can be set together.
    /// </summary>
    [Flags]
    public enum LicenseMode
    {
        Unknown = 0,
        Demo = 1,
        Licensed = 2
    }
}
