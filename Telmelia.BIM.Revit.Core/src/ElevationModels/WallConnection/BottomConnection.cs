/*
 * Whether an elevation's bottom meets a wall or a floor.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.WallConnection;

public enum BottomConnection
{
    Wall,
    Floor,
}
