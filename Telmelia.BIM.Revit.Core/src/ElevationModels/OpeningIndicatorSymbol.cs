/*
 * A window or door swing symbol with an origin, drawing files and drawing entities.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class OpeningIndicatorSymbol
{
    public OpeningIndicatorSymbol(SwingSymbolType swingSymbolType)
    {
        SwingSymbolType = swingSymbolType;
    }

    /// <summary>
    /// Defaults to Location.Zero until a caller moves it.
    /// </summary>
    public Location Origin { get; set; } = Location.Zero;

    public SwingSymbolType SwingSymbolType { get; }

    public List<FileEntry> Drawings { get; } = new();

    public DrawingEntityContainer DrawingEntities { get; } = new();
}
