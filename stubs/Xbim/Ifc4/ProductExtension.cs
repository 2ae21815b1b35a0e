// Replacement for Xbim.Ifc4.ProductExtension and Xbim.Ifc4.SharedBldgElements (not the real Xbim library):
// the spatial structure, the building elements and types, material association and quantity sets of IFC4.
using System.Linq;
using Xbim.Common;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MaterialResource;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.QuantityResource;

namespace Xbim.Ifc4.ProductExtension
{
    [ExpressAttributes("LongName")]
    public abstract class IfcSpatialElement : IfcProduct
    {
    }

    [ExpressAttributes("CompositionType")]
    public abstract class IfcSpatialStructureElement : IfcSpatialElement
    {
        public IfcElementCompositionEnum? CompositionType { get => GetValue<IfcElementCompositionEnum?>(); set => SetValue(value); }
    }

    /// <summary>
    /// RefLatitude, RefLongitude, RefElevation, LandTitleNumber and SiteAddress are listed, but
    /// this stub gives IfcSite no properties for them, unlike Xbim, which exposes all of them.
    /// </summary>
    [ExpressAttributes("RefLatitude", "RefLongitude", "RefElevation", "LandTitleNumber", "SiteAddress")]
    public sealed class IfcSite : IfcSpatialStructureElement
    {
        /// <summary>
        /// Aggregates the building into the site, through the site's existing aggregation if it has one.
        /// </summary>
        public void AddBuilding(IfcBuilding building) => IfcRelAggregates.Aggregate(this, building);
    }

    [ExpressAttributes("ElevationOfRefHeight", "ElevationOfTerrain", "BuildingAddress")]
    public sealed class IfcBuilding : IfcSpatialStructureElement
    {
    }

    [ExpressAttributes("Elevation")]
    public sealed class IfcBuildingStorey : IfcSpatialStructureElement
    {
        /// <summary>
        /// Puts the element into the storey, through the storey's existing containment if it has one.
        /// </summary>
        public void AddElement(IfcProduct element)
        {
            IfcRelContainedInSpatialStructure relation = Model.Instances.OfType<IfcRelContainedInSpatialStructure>().FirstOrDefault(r => r.RelatingStructure == this)
                ?? Model.Instances.New<IfcRelContainedInSpatialStructure>(r => r.RelatingStructure = this);
            relation.RelatedElements.Add(element);
        }
    }

    [ExpressAttributes("Tag")]
    public abstract class IfcElement : IfcProduct
    {
    }

    public abstract class IfcBuildingElement : IfcElement
    {
    }

    [ExpressAttributes("ElementType")]
    public abstract class IfcElementType : IfcTypeProduct
    {
    }

    public abstract class IfcBuildingElementType : IfcElementType
    {
    }

    [ExpressAttributes("RelatingMaterial")]
    public sealed class IfcRelAssociatesMaterial : IfcRelAssociates
    {
        public IfcMaterialSelect RelatingMaterial { get => GetValue<IfcMaterialSelect>(); set => SetValue(value); }
    }

    [ExpressAttributes("RelatedElements", "RelatingStructure")]
    public sealed class IfcRelContainedInSpatialStructure : IfcRelConnects
    {
        public ItemSet<IfcProduct> RelatedElements => GetSet<IfcProduct>();

        public IfcSpatialElement RelatingStructure { get => GetValue<IfcSpatialElement>(); set => SetValue(value); }
    }

    [ExpressAttributes("MethodOfMeasurement", "Quantities")]
    public sealed class IfcElementQuantity : IfcQuantitySet
    {
        public ItemSet<IfcPhysicalQuantity> Quantities => GetSet<IfcPhysicalQuantity>();
    }
}

namespace Xbim.Ifc4.SharedBldgElements
{
    using Xbim.Ifc4.ProductExtension;

    /// <summary>
    /// PredefinedType and the partitioning attributes are listed, but this stub exposes only the
    /// overall sizes, unlike Xbim's IfcWindow, which has properties for them too.
    /// </summary>
    [ExpressAttributes("OverallHeight", "OverallWidth", "PredefinedType", "PartitioningType", "UserDefinedPartitioningType")]
    public sealed class IfcWindow : IfcBuildingElement
    {
        public double? OverallHeight { get => GetValue<double?>(); set => SetValue(value); }

        public double? OverallWidth { get => GetValue<double?>(); set => SetValue(value); }
    }

    [ExpressAttributes("PredefinedType", "PartitioningType", "ParameterTakesPrecedence", "UserDefinedPartitioningType")]
    public sealed class IfcWindowType : IfcBuildingElementType
    {
        public IfcWindowTypeEnum PredefinedType { get => GetValue<IfcWindowTypeEnum>(); set => SetValue(value); }

        public IfcWindowTypePartitioningEnum PartitioningType { get => GetValue<IfcWindowTypePartitioningEnum>(); set => SetValue(value); }
    }

    [ExpressAttributes("OverallHeight", "OverallWidth", "PredefinedType", "OperationType", "UserDefinedOperationType")]
    public sealed class IfcDoor : IfcBuildingElement
    {
        public double? OverallHeight { get => GetValue<double?>(); set => SetValue(value); }

        public double? OverallWidth { get => GetValue<double?>(); set => SetValue(value); }
    }

    [ExpressAttributes("PredefinedType", "OperationType", "ParameterTakesPrecedence", "UserDefinedOperationType")]
    public sealed class IfcDoorType : IfcBuildingElementType
    {
        public IfcDoorTypeEnum PredefinedType { get => GetValue<IfcDoorTypeEnum>(); set => SetValue(value); }

        public IfcDoorTypeOperationEnum OperationType { get => GetValue<IfcDoorTypeOperationEnum>(); set => SetValue(value); }

        public IfcBoolean? ParameterTakesPrecedence { get => GetValue<IfcBoolean?>(); set => SetValue(value); }
    }

    /// <summary>
    /// PredefinedType is listed, but this stub gives IfcCurtainWall no property for it, unlike
    /// Xbim, which exposes it.
    /// </summary>
    [ExpressAttributes("PredefinedType")]
    public sealed class IfcCurtainWall : IfcBuildingElement
    {
    }

    [ExpressAttributes("PredefinedType")]
    public sealed class IfcCurtainWallType : IfcBuildingElementType
    {
        public IfcCurtainWallTypeEnum PredefinedType { get => GetValue<IfcCurtainWallTypeEnum>(); set => SetValue(value); }
    }
}
