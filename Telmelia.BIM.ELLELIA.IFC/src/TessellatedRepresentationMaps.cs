/*
 * Wraps the tessellated scene in an IFC representation map that element instances can reuse. It
 * generates the face sets, gathers them into one 'Body' shape representation and puts that shape
 * on a presentation layer. It returns the geometry and hands back the map through the out
 * parameter.
 */
using System;
using System.Linq;
using Xbim.Ifc;
using Xbim.Ifc4.GeometricModelResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PresentationAppearanceResource;
using Xbim.Ifc4.PresentationOrganizationResource;
using Xbim.Ifc4.RepresentationResource;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public static class TessellatedRepresentationMaps
    {
        public static TessellatedGeometry CreateTessellatedRepresentationMap(IfcStore model, IfcExportModel exportModel, IfcAxis2Placement3D axis3D, out IfcRepresentationMap representationMap)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            if (exportModel == null)
                throw new ArgumentNullException(nameof(exportModel));

            var tessellatedGeometry = TesselateModel.GenerateGeometry(model, exportModel.Scene);
            var shape = model.Instances.New<IfcShapeRepresentation>(x =>
            {
                // Uses the model's first geometric representation context; if the model has none,
                // ContextOfItems is left null.
                x.ContextOfItems = model.Instances.OfType<IfcGeometricRepresentationContext>().FirstOrDefault();
                x.RepresentationType = "Tessellation";
                x.RepresentationIdentifier = "Body";
                x.Items.AddRange(tessellatedGeometry.TriangulatedFaceSets);
            });
            model.Instances.New<IfcPresentationLayerAssignment>(assignment =>
            {
                assignment.Name = "PresentationLayerAssignment of the element";
                assignment.AssignedItems.Add(shape);
            });

            representationMap = model.Instances.New<IfcRepresentationMap>();
            // A null axis3D throws only here, after the face sets, styles, shape and layer
            // assignment have already been created in the model.
            representationMap.MappingOrigin = axis3D ?? throw new ArgumentNullException(nameof(axis3D));
            representationMap.MappedRepresentation = shape;

            return tessellatedGeometry;
        }
    }
}
