/*
 * Builds the IFC4 entities for a door: an IfcDoor occurrence with rounded overall width and
 * height, and an IfcDoorType that holds the representation maps, a material and the type link. It
 * then attaches Pset_DoorCommon and Qto_DoorBaseQuantities to the type. It follows the same steps
 * as the curtain wall and window models. It differs in the entity classes, the predefined enums
 * and which property and quantity helpers it calls.
 */
using Xbim.Ifc4.SharedBldgElements;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class IfcDoorModel(Xbim.Ifc.IfcStore model, IfcExportModel exportModel, double sillHeight) : IfcBuildingElementModel(model, exportModel, sillHeight)
    {
        /// <summary>
        /// OverallWidth and OverallHeight come from the bounding box X and Y, rounded to whole
        /// numbers with midpoints going to the even value. For example, a box of 899.5 by 2010.4
        /// gives width 900 and height 2010.
        /// </summary>
        protected override Xbim.Ifc4.ProductExtension.IfcBuildingElement GenerateBuildingElement(System.Numerics.Vector3 boundingBox, Xbim.Ifc4.RepresentationResource.IfcProductDefinitionShape productDefinitionShape, Xbim.Ifc4.GeometricConstraintResource.IfcLocalPlacement ifcLocalPlacement)
        {
            var door = Model.Instances.New<Xbim.Ifc4.SharedBldgElements.IfcDoor>();

            door.Name = ExportModel.Elevation.Name;
            door.Representation = productDefinitionShape;
            door.OverallHeight = Math.Round(boundingBox.Y);
            door.OverallWidth = Math.Round(boundingBox.X);
            door.ObjectPlacement = ifcLocalPlacement;

            return door;
        }

        /// <summary>
        /// PredefinedType is fixed to DOOR and OperationType is left NOTDEFINED, so the door's
        /// opening operation is not described in the export.
        /// </summary>
        protected override Xbim.Ifc4.ProductExtension.IfcBuildingElementType ApplyStyle(Xbim.Ifc4.ProductExtension.IfcBuildingElement buildingElement, IReadOnlyList<Xbim.Ifc4.GeometryResource.IfcRepresentationMap> representationMaps)
        {
            var doorType = Model.Instances.New<Xbim.Ifc4.SharedBldgElements.IfcDoorType>();

            doorType.PredefinedType = Xbim.Ifc4.Interfaces.IfcDoorTypeEnum.DOOR;
            doorType.OperationType = Xbim.Ifc4.Interfaces.IfcDoorTypeOperationEnum.NOTDEFINED;
            // In IFC4, a false value means the shape from the representation maps governs over any
            // parameters on the type.
            doorType.ParameterTakesPrecedence = new Xbim.Ifc4.MeasureResource.IfcBoolean(false); //OverallHeight, OverallWidth = door
            doorType.RepresentationMaps.AddRange(representationMaps);
            doorType.Name = ExportModel.Elevation.Name;
            doorType.Description = ExportModel.Elevation.Description;

            var ifcRelAssociatesMaterial = Model.Instances.New<Xbim.Ifc4.ProductExtension.IfcRelAssociatesMaterial>();
            ifcRelAssociatesMaterial.RelatedObjects.Add(doorType);
            var ifcMaterial = Model.Instances.New<Xbim.Ifc4.MaterialResource.IfcMaterial>();
            ifcMaterial.Name = ExportModel.Elevation.Material;
            ifcRelAssociatesMaterial.RelatingMaterial = ifcMaterial;

            var ifcRelDefinesByType = Model.Instances.New<Xbim.Ifc4.Kernel.IfcRelDefinesByType>();
            ifcRelDefinesByType.RelatedObjects.Add(buildingElement);
            ifcRelDefinesByType.RelatingType = doorType;

            return doorType;
        }

        /// <summary>
        /// The set is attached and committed only when at least one of the two helpers added a
        /// property; otherwise the transaction is rolled back and no empty Pset remains.
        /// </summary>
        protected override void GeneratePropertySets(Xbim.Ifc4.ProductExtension.IfcBuildingElementType buildingElementType)
        {
            using var transaction = Model.BeginTransaction("Creating propertySets");
            var propertySet = Model.Instances.New<Xbim.Ifc4.Kernel.IfcPropertySet>(properySet =>
            {
                // Define Psets for doors
                // https://standards.buildingsmart.org/IFC/RELEASE/IFC4_1/schema/pset/pset_doorcommon.htm 

                properySet.Name = "Pset_DoorCommon";

                AddThermalTransmittance(properySet, ExportModel.Elevation.HeatTransferValue);
                AddGlazingAreaFraction(properySet, ExportModel.Elevation.HeatTransferValue);
            });

            if (propertySet.HasProperties.Count > 0)
            {
                buildingElementType.HasPropertySets.Add(propertySet);
                transaction.Commit();
                return;
            }

            transaction.RollBack();
        }

        /// <summary>
        /// All door quantities come from helpers outside this class, in the order bounds,
        /// perimeter, area. The set is committed unconditionally.
        /// </summary>
        protected override void GenerateQuantitySets(System.Numerics.Vector3 boundingBox, Xbim.Ifc4.ProductExtension.IfcBuildingElementType buildingElementType)
        {
            using var transaction = Model.BeginTransaction("Creating QuantitySets");

            var quantitySet = Model.Instances.New<Xbim.Ifc4.ProductExtension.IfcElementQuantity>(quantitySet =>
            {
                quantitySet.Name = "Qto_DoorBaseQuantities";
                AddBoundingsQuantity(quantitySet, boundingBox);
                AddPerimeterQuantity(quantitySet, boundingBox);
                AddAreaQuantity(quantitySet);
            });

            buildingElementType.HasPropertySets.Add(quantitySet);
            transaction.Commit();
        }
    }
}
