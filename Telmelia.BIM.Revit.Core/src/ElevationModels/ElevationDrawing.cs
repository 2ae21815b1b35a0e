/*
 * Holds one set of drawing files: a replaceable origin that defaults to Location.Zero, and a
 * get-only list that callers fill in place.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class ElevationDrawing
    {
        public Location Origin { get; set; } = Location.Zero;
        public List<FileEntry> Drawings { get; } = new List<FileEntry>();
    }
}
