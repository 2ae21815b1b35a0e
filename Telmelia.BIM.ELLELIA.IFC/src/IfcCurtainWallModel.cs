/*
 * Builds the IFC4 entities for a curtain wall: an IfcCurtainWall occurrence with the given shape
 * and placement, and an IfcCurtainWallType that holds the representation maps, a material and the
 * type link back to the occurrence. It then adds a common property set and a quantity set to that
 * type. Every name, description and material comes from the export model's elevation. The type
 * returned by ApplyStyle is what both set methods attach to, so it must exist before they run.
 */
namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class IfcCurtainWallModel(Xbim.Ifc.IfcStore model, IfcExportModel exportModel, double sillHeight) : IfcBuildingElementModel(model, exportModel, sillHeight)
    {
        /// <summary>
        /// The bounding box is not used for a curtain wall; only name, shape and placement are set.
        /// The occurrence has no type until ApplyStyle links one. No transaction is opened here, so
        /// creating the instance relies on one already being open in the model.
        /// </summary>
        protected override Xbim.Ifc4.ProductExtension.IfcBuildingElement GenerateBuildingElement(System.Numerics.Vector3 boundingBox, Xbim.Ifc4.RepresentationResource.IfcProductDefinitionShape productDefinitionShape, Xbim.Ifc4.GeometricConstraintResource.IfcLocalPlacement ifcLocalPlacement)
        {
            var curtainWall = Model.Instances.New<Xbim.Ifc4.SharedBldgElements.IfcCurtainWall>();

            curtainWall.Name = ExportModel.Elevation.Name;
            curtainWall.Representation = productDefinitionShape;
            curtainWall.ObjectPlacement = ifcLocalPlacement;

            return curtainWall;
        }

        /// <summary>
        /// Each call creates its own type and material, so several exported elements get separate
        /// ones rather than shared ones. The material is tied to the type, not the occurrence; the
        /// occurrence reaches it through the IfcRelDefinesByType created at the end.
        /// </summary>
        protected override Xbim.Ifc4.ProductExtension.IfcBuildingElementType ApplyStyle(Xbim.Ifc4.ProductExtension.IfcBuildingElement buildingElement, IReadOnlyList<Xbim.Ifc4.GeometryResource.IfcRepresentationMap> representationMaps)
        {
            var curtainWallType = Model.Instances.New<Xbim.Ifc4.SharedBldgElements.IfcCurtainWallType>();

            curtainWallType.PredefinedType = Xbim.Ifc4.Interfaces.IfcCurtainWallTypeEnum.NOTDEFINED;
            // The shape maps belong to the type, so the geometry is defined once at type level.
            curtainWallType.RepresentationMaps.AddRange(representationMaps);
            curtainWallType.Name = ExportModel.Elevation.Name;
            curtainWallType.Description = ExportModel.Elevation.Description;

            var ifcRelAssociatesMaterial = Model.Instances.New<Xbim.Ifc4.ProductExtension.IfcRelAssociatesMaterial>();
            ifcRelAssociatesMaterial.RelatedObjects.Add(curtainWallType);
            var ifcMaterial = Model.Instances.New<Xbim.Ifc4.MaterialResource.IfcMaterial>();
            ifcMaterial.Name = ExportModel.Elevation.Material;
            ifcRelAssociatesMaterial.RelatingMaterial = ifcMaterial;

            var ifcRelDefinesByType = Model.Instances.New<Xbim.Ifc4.Kernel.IfcRelDefinesByType>();
            ifcRelDefinesByType.RelatedObjects.Add(buildingElement);
            ifcRelDefinesByType.RelatingType = curtainWallType;

            return curtainWallType;
        }

        protected override void GeneratePropertySets(Xbim.Ifc4.ProductExtension.IfcBuildingElementType buildingElementType)
        {
            // The transaction lets the property set be thrown away as a whole. If the helper adds
            // no property, the empty set is rolled back rather than left in the model.
            using var transaction = Model.BeginTransaction("Creating propertySets");
            var propertySet = Model.Instances.New<Xbim.Ifc4.Kernel.IfcPropertySet>(properySet =>
            {
                // Define Psets for Curtain walls
                // https://standards.buildingsmart.org/IFC/RELEASE/IFC4_1/schema/pset/pset_curtainwallcommon.htm 

                properySet.Name = "Pset_CurtainWallCommon";
                // Only the thermal transmittance helper is called here, unlike the door and window
                // models, which also add a glazing fraction. The count check below decides from
                // what it added.
                AddThermalTransmittance(properySet, ExportModel.Elevation.HeatTransferValue);
            });

            // The set is attached to the type only when it holds at least one property; the early
            // return skips the rollback.
            if (propertySet.HasProperties.Count > 0)
            {
                buildingElementType.HasPropertySets.Add(propertySet);
                transaction.Commit();
                return;
            }

            transaction.RollBack();
        }

        protected override void GenerateQuantitySets(System.Numerics.Vector3 boundingBox, Xbim.Ifc4.ProductExtension.IfcBuildingElementType buildingElementType)
        {
            // Unlike the property set, the quantity set is always committed, even when the
            // bounding box values are zero.
            using var transaction = Model.BeginTransaction("Creating QuantitySets");
            var ifcQuantityArea = Model.Instances.New<Xbim.Ifc4.QuantityResource.IfcQuantityArea>(singleValue =>
                {
                    singleValue.Name = "GrossSideArea";
                    // GrossSideArea is taken from the heat-transfer total area, not computed from
                    // the bounding box. It is rounded to two decimals, so 12.3456 becomes 12.35.
                    singleValue.AreaValue = Math.Round(ExportModel.Elevation.HeatTransferValue.AreaTotal, 2);
                }
            );

            var quantitySet = Model.Instances.New<Xbim.Ifc4.ProductExtension.IfcElementQuantity>(quantitySet =>
            {
                quantitySet.Name = "Qto_CurtainWallQuantities";
                quantitySet.Quantities.Add(ifcQuantityArea);
                AddCurtainWallBoundingsQuantity(quantitySet, boundingBox);
            });

            // IfcElementQuantity is a property-set definition in IFC4, so it is attached through
            // the same HasPropertySets list as the Pset.
            buildingElementType.HasPropertySets.Add(quantitySet);
            transaction.Commit();
        }

        /// <summary>
        /// Records the bounding box X as Length and Y as Height; Z is ignored. The float components
        /// are widened to double and rounded to whole numbers, with midpoints going to the even
        /// neighbour, so 1234.5 becomes 1234 and 1235.5 becomes 1236.
        /// </summary>
        private void AddCurtainWallBoundingsQuantity(Xbim.Ifc4.ProductExtension.IfcElementQuantity elementQuantity, System.Numerics.Vector3 boundingBox)
        {
            var ifcQuantityLength = Model.Instances.New<Xbim.Ifc4.QuantityResource.IfcQuantityLength>(singleValue =>
            {
                singleValue.Name = "Length";
                singleValue.LengthValue = Math.Round(boundingBox.X);
            });

            var ifcQuantityLengthHeight = Model.Instances.New<Xbim.Ifc4.QuantityResource.IfcQuantityLength>(singleValue =>
            {
                singleValue.Name = "Height";
                singleValue.LengthValue = Math.Round(boundingBox.Y);
            });

            elementQuantity.Quantities.Add(ifcQuantityLength);
            elementQuantity.Quantities.Add(ifcQuantityLengthHeight);
        }
    }
}
