/*
 * Holds separate position and technical drawing sets, both created with the instance, plus a
 * preview SVG file that stays null until set.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class ElevationDrawings
    {
        public ElevationDrawing PositionDrawings { get; } = new ElevationDrawing();
        public ElevationDrawing TechnicalDrawings { get; } = new ElevationDrawing();
        public FileEntry PreviewSvg { get; set; }
    }
}
