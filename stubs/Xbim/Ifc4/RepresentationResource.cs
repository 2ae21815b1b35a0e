// Replacement for Xbim.Ifc4.RepresentationResource, PresentationOrganizationResource and
// PresentationAppearanceResource (not the real Xbim library): contexts, shape representations, layers and
// surface styles of IFC4.
using Xbim.Common;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PresentationOrganizationResource;

namespace Xbim.Ifc4.RepresentationResource
{
    /// <summary>
    /// ContextIdentifier is listed, but this stub exposes only ContextType, unlike Xbim's
    /// IfcRepresentationContext, which has both.
    /// </summary>
    [ExpressAttributes("ContextIdentifier", "ContextType")]
    public abstract class IfcRepresentationContext : PersistEntity
    {
        public string ContextType { get => GetValue<string>(); set => SetValue(value); }
    }

    /// <summary>
    /// TrueNorth is listed, but this stub gives no property for it, unlike Xbim's
    /// IfcGeometricRepresentationContext, which exposes it.
    /// </summary>
    [ExpressAttributes("CoordinateSpaceDimension", "Precision", "WorldCoordinateSystem", "TrueNorth")]
    public class IfcGeometricRepresentationContext : IfcRepresentationContext
    {
        public int CoordinateSpaceDimension { get => GetValue<int>(); set => SetValue(value); }

        public double? Precision { get => GetValue<double?>(); set => SetValue(value); }

        public IfcAxis2Placement WorldCoordinateSystem { get => GetValue<IfcAxis2Placement>(); set => SetValue(value); }
    }

    [ExpressAttributes("ContextOfItems", "RepresentationIdentifier", "RepresentationType", "Items")]
    public abstract class IfcRepresentation : PersistEntity, IfcLayeredItem
    {
        public IfcRepresentationContext ContextOfItems { get => GetValue<IfcRepresentationContext>(); set => SetValue(value); }

        public string RepresentationIdentifier { get => GetValue<string>(); set => SetValue(value); }

        public string RepresentationType { get => GetValue<string>(); set => SetValue(value); }

        public ItemSet<IfcRepresentationItem> Items => GetSet<IfcRepresentationItem>();
    }

    public abstract class IfcShapeModel : IfcRepresentation
    {
    }

    public sealed class IfcShapeRepresentation : IfcShapeModel
    {
    }

    [ExpressAttributes("Name", "Description", "Representations")]
    public abstract class IfcProductRepresentation : PersistEntity
    {
        public ItemSet<IfcRepresentation> Representations => GetSet<IfcRepresentation>();
    }

    public sealed class IfcProductDefinitionShape : IfcProductRepresentation
    {
    }
}

namespace Xbim.Ifc4.PresentationOrganizationResource
{
    /// <summary>
    /// SELECT of what a presentation layer can hold (representations and representation items).
    /// </summary>
    public interface IfcLayeredItem
    {
    }

    /// <summary>
    /// Description and Identifier are listed, but this stub exposes only Name and AssignedItems,
    /// unlike Xbim, which has properties for all four.
    /// </summary>
    [ExpressAttributes("Name", "Description", "AssignedItems", "Identifier")]
    public class IfcPresentationLayerAssignment : PersistEntity
    {
        public string Name { get => GetValue<string>(); set => SetValue(value); }

        public ItemSet<IfcLayeredItem> AssignedItems => GetSet<IfcLayeredItem>();
    }
}

namespace Xbim.Ifc4.PresentationAppearanceResource
{
    /// <summary>
    /// SELECT of the styles a styled item can carry.
    /// </summary>
    public interface IfcStyleAssignmentSelect
    {
    }

    /// <summary>
    /// SELECT of the parts of a surface style (shading, rendering...).
    /// </summary>
    public interface IfcSurfaceStyleElementSelect
    {
    }

    /// <summary>
    /// Name is listed, but this stub gives IfcStyledItem no Name property, unlike Xbim, which
    /// exposes it.
    /// </summary>
    [ExpressAttributes("Item", "Styles", "Name")]
    public class IfcStyledItem : IfcRepresentationItem
    {
        public IfcRepresentationItem Item { get => GetValue<IfcRepresentationItem>(); set => SetValue(value); }

        public ItemSet<IfcStyleAssignmentSelect> Styles => GetSet<IfcStyleAssignmentSelect>();
    }

    [ExpressAttributes("Name")]
    public abstract class IfcPresentationStyle : PersistEntity, IfcStyleAssignmentSelect
    {
    }

    /// <summary>
    /// The side is written as BOTH: the styles apply to both sides of the surface.
    /// </summary>
    [ExpressAttributes("Side=.BOTH.", "Styles")]
    public sealed class IfcSurfaceStyle : IfcPresentationStyle
    {
        public ItemSet<IfcSurfaceStyleElementSelect> Styles => GetSet<IfcSurfaceStyleElementSelect>();
    }

    [ExpressAttributes("SurfaceColour", "Transparency")]
    public class IfcSurfaceStyleShading : PersistEntity, IfcSurfaceStyleElementSelect
    {
        public IfcColourRgb SurfaceColour { get => GetValue<IfcColourRgb>(); set => SetValue(value); }

        public IfcNormalisedRatioMeasure? Transparency { get => GetValue<IfcNormalisedRatioMeasure?>(); set => SetValue(value); }
    }

    /// <summary>
    /// Only the surface colour and transparency are given; the reflectance method is written as
    /// NOTDEFINED.
    /// </summary>
    [ExpressAttributes("DiffuseColour", "TransmissionColour", "DiffuseTransmissionColour", "ReflectionColour", "SpecularColour", "SpecularHighlight", "ReflectanceMethod=.NOTDEFINED.")]
    public sealed class IfcSurfaceStyleRendering : IfcSurfaceStyleShading
    {
    }

    [ExpressAttributes("Name")]
    public abstract class IfcColourSpecification : PersistEntity
    {
    }

    [ExpressAttributes("Red", "Green", "Blue")]
    public sealed class IfcColourRgb : IfcColourSpecification
    {
        public IfcNormalisedRatioMeasure Red { get => GetValue<IfcNormalisedRatioMeasure>(); set => SetValue(value); }

        public IfcNormalisedRatioMeasure Green { get => GetValue<IfcNormalisedRatioMeasure>(); set => SetValue(value); }

        public IfcNormalisedRatioMeasure Blue { get => GetValue<IfcNormalisedRatioMeasure>(); set => SetValue(value); }
    }
}
