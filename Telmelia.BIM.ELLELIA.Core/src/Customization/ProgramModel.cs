/*
 * Describes the host program and its version plus an identifier and installer codes, all GUIDs
 * defaulting to Guid.Empty until set.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Customization
{
    public sealed class ProgramModel
    {
        public string HostProgram { get; set; } = string.Empty;
        public string HostVersion { get; set; } = "0.0.0.0";
        public Guid Identifier { get; set; } = Guid.Empty;
        public Guid InstallerUpgradeCode { get; set; } = Guid.Empty;
        public Guid InstallerProductCode { get; set; } = Guid.Empty;
    }
}
