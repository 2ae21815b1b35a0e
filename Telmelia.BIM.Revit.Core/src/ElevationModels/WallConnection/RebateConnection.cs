/*
 * Whether the rebate connects on the inside or the outside.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.WallConnection;

public enum RebateConnection
{
    Inside,
    Outside,
}
