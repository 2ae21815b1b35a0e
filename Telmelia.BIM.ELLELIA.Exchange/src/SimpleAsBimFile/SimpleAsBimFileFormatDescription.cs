/*
 * States the format version that is written and the inclusive range of versions that are read.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile
{
    public static class SimpleAsBimFileFormatDescription
    {
        public static Version CurrentFormatVersion { get; } = new Version(3, 1, 0, 0);

        public static Version MinimumSupportedFormatVersion { get; } = new Version(2, 0, 0, 0);

        public static Version MaximumSupportedFormatVersion { get; } = new Version(3, 32767, 32767, 32767);


        public static bool IsSupported(Version versionToCheck) => 
            versionToCheck >= MinimumSupportedFormatVersion && versionToCheck <= MaximumSupportedFormatVersion;
    }
}
