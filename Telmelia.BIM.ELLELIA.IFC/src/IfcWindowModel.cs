/*
 * Builds the IFC4 entities for a window: an IfcWindow occurrence with rounded overall width and
 * height, and an IfcWindowType that holds the representation maps, a material and the type link.
 * It then attaches Pset_WindowCommon and Qto_WindowBaseQuantities to the type. Its steps match the
 * door model except for the entity classes and enums. Every name, description and material comes
 * from the export model's elevation.
 */
using Xbim.Ifc4.SharedBldgElements;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class IfcWindowModel(Xbim.Ifc.IfcStore model, IfcExportModel exportModel, double sillHeight) : IfcBuildingElementModel(model, exportModel, sillHeight)
    {
        /// <summary>
        /// Width and height come from the bounding box X and Y, rounded to whole numbers with
        /// midpoints going to the even value. For example, a box of 1200.6 by 1499.5 gives width
        /// 1201 and height 1500.
        /// </summary>
        protected override Xbim.Ifc4.ProductExtension.IfcBuildingElement GenerateBuildingElement(System.Numerics.Vector3 boundingBox, Xbim.Ifc4.RepresentationResource.IfcProductDefinitionShape productDefinitionShape, Xbim.Ifc4.GeometricConstraintResource.IfcLocalPlacement ifcLocalPlacement)
        {
            var window = Model.Instances.New<Xbim.Ifc4.SharedBldgElements.IfcWindow>();

            window.Name = ExportModel.Elevation.Name;
            window.OverallHeight = Math.Round(boundingBox.Y);
            window.OverallWidth = Math.Round(boundingBox.X);
            window.Representation = productDefinitionShape;
            window.ObjectPlacement = ifcLocalPlacement;

            return window;
        }

        /// <summary>
        /// PredefinedType is fixed to WINDOW and PartitioningType is left NOTDEFINED. Unlike the
        /// door type, ParameterTakesPrecedence is not set here.
        /// </summary>
        protected override Xbim.Ifc4.ProductExtension.IfcBuildingElementType ApplyStyle(Xbim.Ifc4.ProductExtension.IfcBuildingElement buildingElement, IReadOnlyList<Xbim.Ifc4.GeometryResource.IfcRepresentationMap> representationMaps)
        {
            var windowType = Model.Instances.New<Xbim.Ifc4.SharedBldgElements.IfcWindowType>();

            windowType.PredefinedType = Xbim.Ifc4.Interfaces.IfcWindowTypeEnum.WINDOW;
            windowType.PartitioningType = Xbim.Ifc4.Interfaces.IfcWindowTypePartitioningEnum.NOTDEFINED;
            windowType.RepresentationMaps.AddRange(representationMaps);
            windowType.Name = ExportModel.Elevation.Name;
            windowType.Description = ExportModel.Elevation.Description;

            // The material is associated with the window type; the occurrence reaches it only
            // through the type relationship created below.
            var ifcRelAssociatesMaterial = Model.Instances.New<Xbim.Ifc4.ProductExtension.IfcRelAssociatesMaterial>();
            ifcRelAssociatesMaterial.RelatedObjects.Add(windowType);
            var ifcMaterial = Model.Instances.New<Xbim.Ifc4.MaterialResource.IfcMaterial>();
            ifcMaterial.Name = ExportModel.Elevation.Material;
            ifcRelAssociatesMaterial.RelatingMaterial = ifcMaterial;

            var ifcRelDefinesByType = Model.Instances.New<Xbim.Ifc4.Kernel.IfcRelDefinesByType>();
            ifcRelDefinesByType.RelatedObjects.Add(buildingElement);
            ifcRelDefinesByType.RelatingType = windowType;

            return windowType;
        }

        /// <summary>
        /// The set is kept and committed only if the thermal transmittance or glazing fraction
        /// helper added a property; an empty set is rolled back.
        /// </summary>
        protected override void GeneratePropertySets(Xbim.Ifc4.ProductExtension.IfcBuildingElementType buildingElementType)
        {
            using var transaction = Model.BeginTransaction("Creating propertySets");
            var propertySet = Model.Instances.New<Xbim.Ifc4.Kernel.IfcPropertySet>(properySet =>
            {
                // Define Psets for windows
                // https://standards.buildingsmart.org/IFC/RELEASE/IFC4_1/schema/pset/pset_windowcommon.htm 

                properySet.Name = "Pset_WindowCommon";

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
        /// The window quantities come from the shared bounds, perimeter and area helpers. The set
        /// is committed whatever values they produce.
        /// </summary>
        protected override void GenerateQuantitySets(System.Numerics.Vector3 boundingBox, Xbim.Ifc4.ProductExtension.IfcBuildingElementType buildingElementType)
        {
            using var transaction = Model.BeginTransaction("Creating QuantitySets");

            var quantitySet = Model.Instances.New<Xbim.Ifc4.ProductExtension.IfcElementQuantity>(quantitySet =>
            {
                quantitySet.Name = "Qto_WindowBaseQuantities";
                AddBoundingsQuantity(quantitySet, boundingBox);
                AddPerimeterQuantity(quantitySet, boundingBox);
                AddAreaQuantity(quantitySet);
            });

            buildingElementType.HasPropertySets.Add(quantitySet);
            transaction.Commit();
        }
    }
}
