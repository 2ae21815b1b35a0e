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
        Licensed = 2,
        // Names the callers use for the same flags: 023 SystemSelection locks a suite that is Protected and not Public,
        // 018 ConstructionImporter skips a suite that is Demo and not Default, both unless the user is licensed.
        Protected = Demo,
        Public = Licensed,
        Default = Licensed
    }
}
