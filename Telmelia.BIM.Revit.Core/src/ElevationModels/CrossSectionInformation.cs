/*
 * Collects one cross-section's orientation, viewing side, glazing flag, drawing files, cutting
 * line, opening symbols and symbol references.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class CrossSectionInformation
    {
        public CutOrientation Orientation { get; set; }
        public ViewPerspective ViewPerspective { get; set; }
        /// <summary>
        /// This is nullable, so null means the glazing state was never set, which is distinct from
        /// false.
        /// </summary>
        public bool? CompleteGlazing { get; set; }
        /// <summary>
        /// Collections and nested objects are get-only and created with the instance, so callers
        /// fill them in place and they are never null.
        /// </summary>
        public List<FileEntry> Drawings { get; } = new List<FileEntry>();
        public CuttingLineInformation CuttingLine { get; } = new CuttingLineInformation();
        public CuttingLineDrawingInformation CuttingLineDrawing { get; } = new CuttingLineDrawingInformation();
        /// <summary>
        /// The door and window symbols differ only by the SwingSymbolType passed in.
        /// </summary>
        public OpeningIndicatorSymbol DoorOpeningIndicatorSymbol { get; } = new OpeningIndicatorSymbol(SwingSymbolType.Door);
        public OpeningIndicatorSymbol WindowOpeningIndicatorSymbol { get; } = new OpeningIndicatorSymbol(SwingSymbolType.Window);
        public List<EmergencySymbolReference> SymbolReferences { get; } = new List<EmergencySymbolReference>();

        public Location Origin { get; set; } = Location.Zero;
    }
}
