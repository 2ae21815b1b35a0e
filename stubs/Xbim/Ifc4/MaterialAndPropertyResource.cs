// Replacement for Xbim.Ifc4.MaterialResource, PropertyResource and QuantityResource (not the real Xbim
// library): materials and layer sets, single-value properties and quantities of IFC4.
using Xbim.Common;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;

namespace Xbim.Ifc4.MaterialResource
{
    /// <summary>
    /// SELECT of what an element's material association can point at.
    /// </summary>
    public interface IfcMaterialSelect
    {
    }

    public abstract class IfcMaterialDefinition : PersistEntity, IfcMaterialSelect
    {
    }

    [ExpressAttributes("Name", "Description", "Category")]
    public sealed class IfcMaterial : IfcMaterialDefinition
    {
        public string Name { get => GetValue<string>(); set => SetValue(value); }
    }

    /// <summary>
    /// IsVentilated, Name, Description, Category and Priority are listed, but this stub exposes
    /// only Material and LayerThickness, unlike Xbim's IfcMaterialLayer, which has a property for
    /// each attribute.
    /// </summary>
    [ExpressAttributes("Material", "LayerThickness", "IsVentilated", "Name", "Description", "Category", "Priority")]
    public sealed class IfcMaterialLayer : IfcMaterialDefinition
    {
        public IfcMaterial Material { get => GetValue<IfcMaterial>(); set => SetValue(value); }

        public double LayerThickness { get => GetValue<double>(); set => SetValue(value); }
    }

    [ExpressAttributes("MaterialLayers", "LayerSetName", "Description")]
    public sealed class IfcMaterialLayerSet : IfcMaterialDefinition
    {
        public ItemSet<IfcMaterialLayer> MaterialLayers => GetSet<IfcMaterialLayer>();
    }

    public abstract class IfcMaterialUsageDefinition : PersistEntity, IfcMaterialSelect
    {
    }

    [ExpressAttributes("ForLayerSet", "LayerSetDirection", "DirectionSense", "OffsetFromReferenceLine", "ReferenceExtent")]
    public sealed class IfcMaterialLayerSetUsage : IfcMaterialUsageDefinition
    {
        public IfcMaterialLayerSet ForLayerSet { get => GetValue<IfcMaterialLayerSet>(); set => SetValue(value); }

        public IfcLayerSetDirectionEnum LayerSetDirection { get => GetValue<IfcLayerSetDirectionEnum>(); set => SetValue(value); }

        public IfcDirectionSenseEnum DirectionSense { get => GetValue<IfcDirectionSenseEnum>(); set => SetValue(value); }

        public double OffsetFromReferenceLine { get => GetValue<double>(); set => SetValue(value); }
    }
}

namespace Xbim.Ifc4.PropertyResource
{
    [ExpressAttributes("Name", "Description")]
    public abstract class IfcProperty : PersistEntity
    {
        public string Name { get => GetValue<string>(); set => SetValue(value); }
    }

    public abstract class IfcSimpleProperty : IfcProperty
    {
    }

    [ExpressAttributes("NominalValue", "Unit")]
    public sealed class IfcPropertySingleValue : IfcSimpleProperty
    {
        public IfcValue NominalValue { get => GetValue<IfcValue>(); set => SetValue(value); }
    }
}

namespace Xbim.Ifc4.QuantityResource
{
    [ExpressAttributes("Name", "Description")]
    public abstract class IfcPhysicalQuantity : PersistEntity
    {
        public string Name { get => GetValue<string>(); set => SetValue(value); }
    }

    [ExpressAttributes("Unit")]
    public abstract class IfcPhysicalSimpleQuantity : IfcPhysicalQuantity
    {
    }

    [ExpressAttributes("LengthValue", "Formula")]
    public sealed class IfcQuantityLength : IfcPhysicalSimpleQuantity
    {
        public double LengthValue { get => GetValue<double>(); set => SetValue(value); }
    }

    [ExpressAttributes("AreaValue", "Formula")]
    public sealed class IfcQuantityArea : IfcPhysicalSimpleQuantity
    {
        public double AreaValue { get => GetValue<double>(); set => SetValue(value); }
    }
}
