// Replacement for Xbim.Ifc4.GeometryResource, GeometricConstraintResource and GeometricModelResource (not the
// real Xbim library): placements, points, directions, mapped items and triangulated face sets of IFC4.
using Xbim.Common;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PresentationOrganizationResource;
using Xbim.Ifc4.RepresentationResource;

namespace Xbim.Ifc4.GeometryResource
{
    /// <summary>
    /// SELECT of the 2D and 3D axis placements.
    /// </summary>
    public interface IfcAxis2Placement
    {
    }

    public abstract class IfcRepresentationItem : PersistEntity, IfcLayeredItem
    {
    }

    public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem
    {
    }

    [ExpressAttributes("Location")]
    public abstract class IfcPlacement : IfcGeometricRepresentationItem
    {
        public IfcCartesianPoint Location { get => GetValue<IfcCartesianPoint>(); set => SetValue(value); }
    }

    [ExpressAttributes("Axis", "RefDirection")]
    public sealed class IfcAxis2Placement3D : IfcPlacement, IfcAxis2Placement
    {
        public IfcDirection Axis { get => GetValue<IfcDirection>(); set => SetValue(value); }

        public IfcDirection RefDirection { get => GetValue<IfcDirection>(); set => SetValue(value); }
    }

    public abstract class IfcPoint : IfcGeometricRepresentationItem
    {
    }

    [ExpressAttributes("Coordinates")]
    public sealed class IfcCartesianPoint : IfcPoint
    {
        public ItemSet<IfcLengthMeasure> Coordinates => GetSet<IfcLengthMeasure>();

        /// <summary>
        /// Sets the point to (x, y, z), replacing coordinates set before.
        /// </summary>
        public void SetXYZ(double x, double y, double z)
        {
            Coordinates.Replace(new IfcLengthMeasure[] { x, y, z });
        }
    }

    [ExpressAttributes("DirectionRatios")]
    public sealed class IfcDirection : IfcGeometricRepresentationItem
    {
        public ItemSet<double> DirectionRatios => GetSet<double>();

        /// <summary>
        /// Sets the direction to (x, y, z), replacing ratios set before.
        /// </summary>
        public void SetXYZ(double x, double y, double z)
        {
            DirectionRatios.Replace(new[] { x, y, z });
        }
    }

    [ExpressAttributes("Axis1", "Axis2", "LocalOrigin", "Scale")]
    public abstract class IfcCartesianTransformationOperator : IfcGeometricRepresentationItem
    {
        public IfcDirection Axis1 { get => GetValue<IfcDirection>(); set => SetValue(value); }

        public IfcDirection Axis2 { get => GetValue<IfcDirection>(); set => SetValue(value); }

        public IfcCartesianPoint LocalOrigin { get => GetValue<IfcCartesianPoint>(); set => SetValue(value); }

        public double? Scale { get => GetValue<double?>(); set => SetValue(value); }
    }

    [ExpressAttributes("Axis3")]
    public sealed class IfcCartesianTransformationOperator3D : IfcCartesianTransformationOperator
    {
        public IfcDirection Axis3 { get => GetValue<IfcDirection>(); set => SetValue(value); }
    }

    [ExpressAttributes("MappingOrigin", "MappedRepresentation")]
    public sealed class IfcRepresentationMap : PersistEntity
    {
        public IfcAxis2Placement MappingOrigin { get => GetValue<IfcAxis2Placement>(); set => SetValue(value); }

        public IfcRepresentation MappedRepresentation { get => GetValue<IfcRepresentation>(); set => SetValue(value); }
    }

    [ExpressAttributes("MappingSource", "MappingTarget")]
    public sealed class IfcMappedItem : IfcRepresentationItem
    {
        public IfcRepresentationMap MappingSource { get => GetValue<IfcRepresentationMap>(); set => SetValue(value); }

        public IfcCartesianTransformationOperator MappingTarget { get => GetValue<IfcCartesianTransformationOperator>(); set => SetValue(value); }
    }
}

namespace Xbim.Ifc4.GeometricConstraintResource
{
    public abstract class IfcObjectPlacement : PersistEntity
    {
    }

    /// <summary>
    /// This stub exposes no PlacementRelTo property, so a placement cannot be made relative to
    /// another one here, unlike Xbim's IfcLocalPlacement, which has it.
    /// </summary>
    [ExpressAttributes("PlacementRelTo", "RelativePlacement")]
    public sealed class IfcLocalPlacement : IfcObjectPlacement
    {
        public IfcAxis2Placement RelativePlacement { get => GetValue<IfcAxis2Placement>(); set => SetValue(value); }
    }
}

namespace Xbim.Ifc4.GeometricModelResource
{
    public abstract class IfcTessellatedItem : IfcGeometricRepresentationItem
    {
    }

    [ExpressAttributes("Coordinates")]
    public abstract class IfcTessellatedFaceSet : IfcTessellatedItem
    {
        public IfcCartesianPointList3D Coordinates { get => GetValue<IfcCartesianPointList3D>(); set => SetValue(value); }
    }

    /// <summary>
    /// Normals and PnIndex are listed, but this stub gives no properties for them, so they cannot
    /// be set here, unlike Xbim's IfcTriangulatedFaceSet, which exposes both.
    /// </summary>
    [ExpressAttributes("Normals", "Closed", "CoordIndex", "PnIndex")]
    public sealed class IfcTriangulatedFaceSet : IfcTessellatedFaceSet
    {
        public bool? Closed { get => GetValue<bool?>(); set => SetValue(value); }

        /// <summary>
        /// One list of three one-based indices into Coordinates per triangle.
        /// </summary>
        public ItemSet<ItemSet<IfcPositiveInteger>> CoordIndex => GetNestedSet<IfcPositiveInteger>();
    }

    public abstract class IfcCartesianPointList : IfcGeometricRepresentationItem
    {
    }

    [ExpressAttributes("CoordList")]
    public sealed class IfcCartesianPointList3D : IfcCartesianPointList
    {
        public ItemSet<ItemSet<IfcLengthMeasure>> CoordList => GetNestedSet<IfcLengthMeasure>();
    }
}
