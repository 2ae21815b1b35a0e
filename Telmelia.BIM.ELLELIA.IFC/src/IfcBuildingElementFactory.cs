/*
 * Picks the concrete IfcBuildingElementModel subclass (window, door or curtain wall) from the
 * export model's elevation type and runs its Create, returning the element it builds.
 */
using System;
using Xbim.Ifc;
using Xbim.Ifc4.ProductExtension;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public static class IfcBuildingElementFactory
    {
        /// <summary>
        /// Every supported type is built with a sill height of 0, so the element's placement origin
        /// is at z = 0.
        /// </summary>
        public static IfcBuildingElement Export(IfcStore model, IfcExportModel exportModel)
        {
            IfcElevation ifcElevation = exportModel.Elevation;
            IfcBuildingElementModel elementModel;
            switch (ifcElevation.ElevationType)
            {
                case IfcElevationType.Window:
                    elementModel = new IfcWindowModel(model, exportModel, 0d);
                    break;
                case IfcElevationType.Door:
                    elementModel = new IfcDoorModel(model, exportModel, 0d);
                    break;
                case IfcElevationType.CurtainWall:
                    elementModel = new IfcCurtainWallModel(model, exportModel, 0d);
                    break;
                default:
                    // Any other elevation type throws ArgumentOutOfRangeException, with
                    // "ElevationType" as the parameter name and the offending value attached.
                    throw new ArgumentOutOfRangeException(nameof(ifcElevation.ElevationType), ifcElevation.ElevationType, null);
            }
            return elementModel.Create();
        }
    }
}
