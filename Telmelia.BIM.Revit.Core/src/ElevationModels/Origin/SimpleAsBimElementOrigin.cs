/*
 * The origin of a SimpleAsBim element. It holds a required grid XML string.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.Origin;

public sealed class SimpleAsBimElementOrigin : IElementOrigin
{
    public SimpleAsBimElementOrigin(string gridXml)
    {
        GridXml = gridXml ?? throw new ArgumentNullException(nameof(gridXml));
    }

    public string GridXml { get; }

    public OriginType OriginType => OriginType.SimpleAsBim;
}
