// Replacement for Xbim.Ifc4.Kernel (not the real Xbim library): the rooted IFC4 entities (objects, types,
// property sets, relationships) 020 IFC uses, and the project's set-up of units and representation context.
using System;
using System.Linq;
using Xbim.Common;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.PropertyResource;
using Xbim.Ifc4.RepresentationResource;
using Xbim.Ifc4.UtilityResource;

namespace Xbim.Ifc4.Kernel
{
    /// <summary>
    /// SELECT of what a material (or other resource) can be associated with.
    /// </summary>
    public interface IfcDefinitionSelect
    {
    }

    [ExpressAttributes("GlobalId", "OwnerHistory", "Name", "Description")]
    public abstract class IfcRoot : PersistEntity
    {
        /// <summary>
        /// IfcGloballyUniqueId: 22 characters; the store sets a new one on creation.
        /// </summary>
        public string GlobalId { get => GetValue<string>(); set => SetValue(value); }

        public IfcOwnerHistory OwnerHistory { get => GetValue<IfcOwnerHistory>(); set => SetValue(value); }

        public string Name { get => GetValue<string>(); set => SetValue(value); }

        public string Description { get => GetValue<string>(); set => SetValue(value); }
    }

    public abstract class IfcObjectDefinition : IfcRoot, IfcDefinitionSelect
    {
    }

    /// <summary>
    /// ObjectType is listed as an attribute, but this stub gives IfcObject no property for it, so
    /// it cannot be set here, unlike Xbim, where IfcObject exposes ObjectType.
    /// </summary>
    [ExpressAttributes("ObjectType")]
    public abstract class IfcObject : IfcObjectDefinition
    {
    }

    [ExpressAttributes("ObjectPlacement", "Representation")]
    public abstract class IfcProduct : IfcObject
    {
        public IfcObjectPlacement ObjectPlacement { get => GetValue<IfcObjectPlacement>(); set => SetValue(value); }

        public IfcProductRepresentation Representation { get => GetValue<IfcProductRepresentation>(); set => SetValue(value); }
    }

    [ExpressAttributes("ObjectType", "LongName", "Phase", "RepresentationContexts", "UnitsInContext")]
    public abstract class IfcContext : IfcObjectDefinition
    {
        public ItemSet<IfcRepresentationContext> RepresentationContexts => GetSet<IfcRepresentationContext>();

        public IfcUnitAssignment UnitsInContext { get => GetValue<IfcUnitAssignment>(); set => SetValue(value); }
    }

    public sealed class IfcProject : IfcContext
    {
        /// <summary>
        /// Assigns the project's units and adds its 3D model context (precision 1e-5, world
        /// coordinate system at the origin). Runs inside the caller's transaction.
        /// </summary>
        public void Initialize(ProjectUnits units)
        {
            if (units != ProjectUnits.SIUnitsUK) throw new ArgumentOutOfRangeException(nameof(units), units, null);

            IEntityCollection instances = Model.Instances;
            IfcUnitAssignment unitAssignment = instances.New<IfcUnitAssignment>();
            (IfcUnitEnum type, IfcSIPrefix? prefix, IfcSIUnitName name)[] siUnits =
            {
                (IfcUnitEnum.LENGTHUNIT, IfcSIPrefix.MILLI, IfcSIUnitName.METRE),
                (IfcUnitEnum.AREAUNIT, null, IfcSIUnitName.SQUARE_METRE),
                (IfcUnitEnum.VOLUMEUNIT, null, IfcSIUnitName.CUBIC_METRE),
                (IfcUnitEnum.PLANEANGLEUNIT, null, IfcSIUnitName.RADIAN),
                (IfcUnitEnum.SOLIDANGLEUNIT, null, IfcSIUnitName.STERADIAN),
                (IfcUnitEnum.MASSUNIT, IfcSIPrefix.KILO, IfcSIUnitName.GRAM),
                (IfcUnitEnum.TIMEUNIT, null, IfcSIUnitName.SECOND),
                (IfcUnitEnum.THERMODYNAMICTEMPERATUREUNIT, null, IfcSIUnitName.DEGREE_CELSIUS),
            };
            foreach (var (type, prefix, name) in siUnits)
            {
                unitAssignment.Units.Add(instances.New<IfcSIUnit>(unit =>
                {
                    unit.UnitType = type;
                    unit.Prefix = prefix;
                    unit.Name = name;
                }));
            }
            UnitsInContext = unitAssignment;

            IfcGeometricRepresentationContext context = instances.New<IfcGeometricRepresentationContext>(c =>
            {
                c.ContextType = "Model";
                c.CoordinateSpaceDimension = 3;
                c.Precision = 1e-5;
                c.WorldCoordinateSystem = instances.New<IfcAxis2Placement3D>(placement =>
                    placement.Location = instances.New<IfcCartesianPoint>(point => point.SetXYZ(0, 0, 0)));
            });
            RepresentationContexts.Add(context);
        }

        /// <summary>
        /// Aggregates the site into the project, through the project's existing aggregation if it has one.
        /// </summary>
        public void AddSite(IfcSite site) => IfcRelAggregates.Aggregate(this, site);
    }

    [ExpressAttributes("ApplicableOccurrence", "HasPropertySets")]
    public abstract class IfcTypeObject : IfcObjectDefinition
    {
        public ItemSet<IfcPropertySetDefinition> HasPropertySets => GetSet<IfcPropertySetDefinition>();
    }

    /// <summary>
    /// Tag is listed, but this stub has no Tag property on IfcTypeProduct, unlike Xbim, which
    /// exposes it.
    /// </summary>
    [ExpressAttributes("RepresentationMaps", "Tag")]
    public abstract class IfcTypeProduct : IfcTypeObject
    {
        public ItemSet<IfcRepresentationMap> RepresentationMaps => GetSet<IfcRepresentationMap>();
    }

    public abstract class IfcPropertyDefinition : IfcRoot, IfcDefinitionSelect
    {
    }

    public abstract class IfcPropertySetDefinition : IfcPropertyDefinition
    {
    }

    [ExpressAttributes("HasProperties")]
    public sealed class IfcPropertySet : IfcPropertySetDefinition
    {
        public ItemSet<IfcProperty> HasProperties => GetSet<IfcProperty>();
    }

    public abstract class IfcQuantitySet : IfcPropertySetDefinition
    {
    }

    public abstract class IfcRelationship : IfcRoot
    {
    }

    public abstract class IfcRelDecomposes : IfcRelationship
    {
    }

    [ExpressAttributes("RelatingObject", "RelatedObjects")]
    public sealed class IfcRelAggregates : IfcRelDecomposes
    {
        public IfcObjectDefinition RelatingObject { get => GetValue<IfcObjectDefinition>(); set => SetValue(value); }

        public ItemSet<IfcObjectDefinition> RelatedObjects => GetSet<IfcObjectDefinition>();

        internal static void Aggregate(IfcObjectDefinition whole, IfcObjectDefinition part)
        {
            IfcRelAggregates relation = whole.Model.Instances.OfType<IfcRelAggregates>().FirstOrDefault(r => r.RelatingObject == whole)
                ?? whole.Model.Instances.New<IfcRelAggregates>(r => r.RelatingObject = whole);
            relation.RelatedObjects.Add(part);
        }
    }

    public abstract class IfcRelDefines : IfcRelationship
    {
    }

    [ExpressAttributes("RelatedObjects", "RelatingType")]
    public sealed class IfcRelDefinesByType : IfcRelDefines
    {
        public ItemSet<IfcObject> RelatedObjects => GetSet<IfcObject>();

        public IfcTypeObject RelatingType { get => GetValue<IfcTypeObject>(); set => SetValue(value); }
    }

    [ExpressAttributes("RelatedObjects")]
    public abstract class IfcRelAssociates : IfcRelationship
    {
        public ItemSet<IfcDefinitionSelect> RelatedObjects => GetSet<IfcDefinitionSelect>();
    }

    public abstract class IfcRelConnects : IfcRelationship
    {
    }
}
