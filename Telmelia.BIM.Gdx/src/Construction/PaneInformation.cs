/*
 * Immutable per-pane colour record, used as the element type of Glass.PaneInformations: a pane
 * location plus inside and outside colour strings with their descriptions. All four strings must
 * be non-null or the constructor throws; empty strings are accepted.
 */
using System;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Construction
{
    public sealed class PaneInformation
    {
        public PaneLocation PaneLocation { get; }
        public string ArgbInside { get; }
        public string ArgbInsideDescription { get; }
        public string ArgbOutside { get; }
        public string ArgbOutsideDescription { get; }

        public PaneInformation(PaneLocation paneLocation, string argbInside, string argbInsideDescription, string argbOutside, string argbOutsideDescription)
        {
            PaneLocation = paneLocation;
            ArgbInside = argbInside ?? throw new ArgumentNullException(nameof(argbInside));
            ArgbInsideDescription = argbInsideDescription ?? throw new ArgumentNullException(nameof(argbInsideDescription));
            ArgbOutside = argbOutside ?? throw new ArgumentNullException(nameof(argbOutside));
            ArgbOutsideDescription = argbOutsideDescription ?? throw new ArgumentNullException(nameof(argbOutsideDescription));
        }
    }
}
