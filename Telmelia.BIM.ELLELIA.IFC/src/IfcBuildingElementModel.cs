/*
 * Template base for exporting one building element into an IfcStore. Create runs one transaction
 * that builds a placement at SillHeight, a mapped "Body" shape from a tessellated representation
 * map, the element and its type (through abstract hooks), and a material layer set usage. After
 * the commit it calls the property-set and quantity-set hooks. The protected Add helpers give
 * subclasses shared ways to add thermal, glazing, size, perimeter and area values, rounded as they
 * are stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Xbim.Common;
using Xbim.Ifc;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MaterialResource;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.PropertyResource;
using Xbim.Ifc4.QuantityResource;
using Xbim.Ifc4.RepresentationResource;
using Xbim.Ifc4.SharedBldgElements;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public abstract class IfcBuildingElementModel
    {
        protected readonly IfcStore Model;
        protected readonly IfcExportModel ExportModel;

        /// <summary>
        /// Z offset of the element's local origin, applied in Create. The factory always passes 0.
        /// </summary>
        protected double SillHeight { get; }

        protected IfcBuildingElementModel(IfcStore model, IfcExportModel exportModel, double sillHeight)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            ExportModel = exportModel ?? throw new ArgumentNullException(nameof(exportModel));
            SillHeight = sillHeight;
        }

        /// <summary>
        /// Called first among the hooks, with the tessellated bounding box, the shape and the
        /// placement. It must return the element that material and type are attached to.
        /// </summary>
        protected abstract IfcBuildingElement GenerateBuildingElement(Vector3 boundingBox, IfcProductDefinitionShape
            productDefinitionShape, IfcLocalPlacement ifcLocalPlacement);

        /// <summary>
        /// Called right after GenerateBuildingElement, with a list holding only the one
        /// representation map. The returned type is what the property and quantity hooks receive.
        /// </summary>
        protected abstract IfcBuildingElementType ApplyStyle(IfcBuildingElement buildingElement,
            IReadOnlyList<IfcRepresentationMap> representationMaps);

        protected abstract void GeneratePropertySets(IfcBuildingElementType buildingElementType);

        /// <summary>
        /// Adds nothing when no U-value was calculated. Otherwise the value is rounded up to one
        /// decimal: 1.23 gives Ceiling(12.3) = 13, then 1.3, written invariantly as "1.3".
        /// </summary>
        protected void AddThermalTransmittance(IfcPropertySet propertySet, IfcHeatTransferValue ifcHeatTransferValue)
        {
            if (ifcHeatTransferValue.HasCalculatedUValue)
            {
                propertySet.HasProperties.Add(Model.Instances.New<IfcPropertySingleValue>(singleValue =>
                {
                    singleValue.Name = "ThermalTransmittance";
                    double uValue = ifcHeatTransferValue.UValue;
                    singleValue.NominalValue = new Xbim.Ifc4.MeasureResource.IfcThermalTransmittanceMeasure((Math.Ceiling(uValue * 10) / 10).ToString("0.0", CultureInfo.InvariantCulture));
                }));
            }
        }

        protected void AddGlazingAreaFraction(IfcPropertySet propertySet,
            IfcHeatTransferValue ifcHeatTransferValue)
        {
            propertySet.HasProperties.Add(Model.Instances.New<IfcPropertySingleValue>(singleValue =>
            {
                singleValue.Name = "GlazingAreaFraction";
                // Rounded to three decimals, so 0.72345 is stored as 0.723.
                singleValue.NominalValue = new IfcPositiveRatioMeasure(Math.Round(ifcHeatTransferValue.GlazingAreaFraction, 3));
            }));
        }
        /// <summary>
        /// Width comes from the bounding box X and height from Y. Both are rounded to whole units
        /// with Math.Round's default to-even rule, so 1234.5 becomes 1234.
        /// </summary>
        protected void AddBoundingsQuantity(IfcElementQuantity elementQuantity, Vector3 boundingBox)
        {
            IfcQuantityLength ifcQuantityLengthWidth = Model.Instances.New<IfcQuantityLength>(
                singleValue =>
                {
                    singleValue.Name = "Width";
                    singleValue.LengthValue = Math.Round(boundingBox.X);
                });
            var ifcQuantityLengthHeight = Model.Instances.New<IfcQuantityLength>(
                singleValue =>
                {
                    singleValue.Name = "Height";
                    singleValue.LengthValue = Math.Round(boundingBox.Y);
                });
            elementQuantity.Quantities.Add(ifcQuantityLengthWidth);
            elementQuantity.Quantities.Add(ifcQuantityLengthHeight);
        }

        protected void AddPerimeterQuantity(IfcElementQuantity elementQuantity, Vector3 boundingBox)
        {
            IfcQuantityLength ifcQuantityLengthPerimeter = Model.Instances.New<IfcQuantityLength>(
                singleValue =>
                {
                    singleValue.Name = "Perimeter";
                    // Uses the unrounded box: X = 1200.4 and Y = 800.2 give 2400.8 + 1600.4 =
                    // 4001.2, which is kept to one decimal.
                    singleValue.LengthValue = Math.Round(2 * boundingBox.X + 2 * boundingBox.Y,1);
                });
            elementQuantity.Quantities.Add(ifcQuantityLengthPerimeter);
        }

        protected void AddAreaQuantity(IfcElementQuantity elementQuantity)
        {
            IfcQuantityArea ifcQuantityArea = Model.Instances.New<IfcQuantityArea>(
                singleValue =>
                {
                    singleValue.Name = "Area";
                    // Area is taken from the export model's total area, not from the bounding box,
                    // and rounded to two decimals.
                    singleValue.AreaValue = Math.Round(ExportModel.Elevation.HeatTransferValue.AreaTotal, 2);
                });
            elementQuantity.Quantities.Add(ifcQuantityArea);
        }

        protected abstract void GenerateQuantitySets(Vector3 boundingBox, IfcBuildingElementType buildingElementType);

        /// <summary>
        /// Must be called with no transaction open on Model, since it begins its own. The subclass
        /// hooks for property and quantity sets run only after that transaction has committed.
        /// </summary>
        public IfcBuildingElement Create()
        {
            using (ITransaction transaction = Model.BeginTransaction("Create BuildingElement"))
            {
                // Raising the origin by SillHeight moves the whole element, because this placement
                // serves both as the element's local placement and as the placement handed to the
                // representation map builder.
                IfcCartesianPoint localOrigin = Model.Instances.New<IfcCartesianPoint>();
                localOrigin.SetXYZ(0, 0, SillHeight);

                IfcAxis2Placement3D ifcAxis2Placement3D = Model.Instances.New<IfcAxis2Placement3D>();
                ifcAxis2Placement3D.Location = localOrigin;
                ifcAxis2Placement3D.RefDirection = Model.Instances.New<IfcDirection>();
                ifcAxis2Placement3D.RefDirection.SetXYZ(1, 0, 0);
                ifcAxis2Placement3D.Axis = Model.Instances.New<IfcDirection>();
                ifcAxis2Placement3D.Axis.SetXYZ(0, 0, 1);

                // Identity transform (unit axes, zero origin, scale 1), so the mapped item
                // reproduces the map geometry without moving or scaling it.
                var cartesianTransformationOperator3D =
                    Model.Instances.New<IfcCartesianTransformationOperator3D>(transformationOperator =>
                    {
                        transformationOperator.Axis1 = Model.Instances.New<IfcDirection>();
                        transformationOperator.Axis1.SetXYZ(1, 0, 0);
                        transformationOperator.Axis2 = Model.Instances.New<IfcDirection>();
                        transformationOperator.Axis2.SetXYZ(0, 1, 0);
                        transformationOperator.Axis3 = Model.Instances.New<IfcDirection>();
                        transformationOperator.Axis3.SetXYZ(0, 0, 1);
                        transformationOperator.LocalOrigin = Model.Instances.New<IfcCartesianPoint>();
                        transformationOperator.LocalOrigin.SetXYZ(0, 0, 0);
                        transformationOperator.Scale = 1;
                    });

                IfcProductDefinitionShape productDefinitionShape = Model.Instances.New<IfcProductDefinitionShape>();
                IfcShapeRepresentation ifcShapeRepresentation = Model.Instances.New<IfcShapeRepresentation>();
                // Puts the body representation on a named presentation layer.
                var ifcPresentationLayerAssignment = Model.Instances
                    .New<Xbim.Ifc4.PresentationOrganizationResource.IfcPresentationLayerAssignment>(
                        presentationLayerAssignment =>
                        {
                            presentationLayerAssignment.Name = "shape ifcPresentationLayerAssignments";
                            presentationLayerAssignment.AssignedItems.Add(ifcShapeRepresentation);
                        });
                // Uses the first geometric representation context already in the model. If there
                // is none, the representation is left without a context.
                IfcGeometricRepresentationContext ifcGeometricRepresentationContext =
                    Model.Instances.OfType<IfcGeometricRepresentationContext>().FirstOrDefault();
                ifcShapeRepresentation.ContextOfItems = ifcGeometricRepresentationContext;
                ifcShapeRepresentation.RepresentationType = "MappedRepresentation";
                ifcShapeRepresentation.RepresentationIdentifier = "Body";
                IfcRepresentationMap ifcRepresentationMap;
                // Builds the tessellated geometry and hands back the representation map through
                // the out parameter. The returned geometry's bounding box later sizes the
                // quantities.
                TessellatedGeometry tessellatedGeometry =
                    TessellatedRepresentationMaps.CreateTessellatedRepresentationMap(Model, ExportModel,
                        ifcAxis2Placement3D, out ifcRepresentationMap);
                IfcMappedItem ifcMappedItem = Model.Instances.New<IfcMappedItem>();
                ifcMappedItem.MappingTarget = cartesianTransformationOperator3D;
                ifcMappedItem.MappingSource = ifcRepresentationMap;

                ifcShapeRepresentation.Items.Add(ifcMappedItem);
                productDefinitionShape.Representations.Add(ifcShapeRepresentation);

                IfcLocalPlacement ifcLocalPlacement = Model.Instances.New<IfcLocalPlacement>();
                ifcLocalPlacement.RelativePlacement = ifcAxis2Placement3D;
                // The same single map goes to ApplyStyle, so the element and its type share one
                // geometry definition.
                var representationMaps = new List<IfcRepresentationMap> { ifcRepresentationMap };

                // This box feeds both GenerateBuildingElement and GenerateQuantitySets, so width,
                // height and perimeter match the exported geometry.
                Vector3 boundingBox = tessellatedGeometry.BoundingBox;
                var buildingElement = GenerateBuildingElement(boundingBox, productDefinitionShape, ifcLocalPlacement);
                IfcBuildingElementType buildingElementType = ApplyStyle(buildingElement, representationMaps);
                // One layer of thickness 1 along AXIS1 in the positive sense, with no offset,
                // carries the elevation's material name.
                var ifcMaterialLayerSetUsage = Model.Instances.New<IfcMaterialLayerSetUsage>();
                var ifcMaterialLayerSet = Model.Instances.New<IfcMaterialLayerSet>();
                var ifcMaterialLayer = Model.Instances.New<IfcMaterialLayer>();
                ifcMaterialLayer.LayerThickness = 1;
                ifcMaterialLayerSet.MaterialLayers.Add(ifcMaterialLayer);
                ifcMaterialLayerSetUsage.ForLayerSet = ifcMaterialLayerSet;
                ifcMaterialLayerSetUsage.LayerSetDirection = IfcLayerSetDirectionEnum.AXIS1;
                ifcMaterialLayerSetUsage.DirectionSense = IfcDirectionSenseEnum.POSITIVE;
                ifcMaterialLayerSetUsage.OffsetFromReferenceLine = 0;
                var ifcMaterial = Model.Instances.New<IfcMaterial>();
                ifcMaterial.Name = ExportModel.Elevation.Material;
                ifcMaterialLayer.Material = ifcMaterial;
                var ifcRelAssociatesMaterial = Model.Instances.New<IfcRelAssociatesMaterial>();
                ifcRelAssociatesMaterial.RelatingMaterial = ifcMaterial;
                ifcRelAssociatesMaterial.RelatedObjects.Add(buildingElement);
                // This second assignment replaces the plain IfcMaterial set above, so the
                // relationship ends up pointing at the layer set usage. The named material is
                // reached through the layer of that set.
                ifcRelAssociatesMaterial.RelatingMaterial = ifcMaterialLayerSetUsage;

                transaction.Commit();
                // These hooks run after Commit, so any entities they create are not part of this
                // transaction.
                GeneratePropertySets(buildingElementType);
                GenerateQuantitySets(boundingBox, buildingElementType);
                return buildingElement;
            }
        }
    }
}
