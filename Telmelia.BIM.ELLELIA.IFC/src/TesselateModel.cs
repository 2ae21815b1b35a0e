/*
 * Converts the OBJ scene into IFC4 triangulated face sets inside the model, one per group that has
 * faces. It creates surface styles for all materials and measures the scene size first. Then, for
 * each group, it mirrors and axis-swaps the vertices, writes the triangle indices and point
 * coordinates, and links the group's material style when one matches. It returns the face sets and
 * the untransformed scene size together as a TessellatedGeometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.IFC.ObjLoader;
using Xbim.Ifc;
using Xbim.Ifc4.GeometricModelResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.MeasureResource;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public static class TesselateModel
    {
        /// <summary>
        /// Vector3.Transform with this row-major matrix maps (x, y, z) to (-x, z, y): X is mirrored
        /// and Y and Z swap. The zero bottom row adds no translation.
        /// </summary>
        private static readonly Matrix4x4 WorldMatrix = new Matrix4x4(-1.0f, 0, 0, 0,
            0, 0, 1.0f, 0,
            0, 1.0f, 0, 0,
            0, 0, 0, 0);

        public static TessellatedGeometry GenerateGeometry(IfcStore model, Scene scene)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            if (scene == null)
                throw new ArgumentNullException(nameof(scene));

            IReadOnlyDictionary<string, Xbim.Ifc4.PresentationAppearanceResource.IfcSurfaceStyle> surfaceStyles = new SurfaceColorResolver(model).ConvertToSurfaceStyle(scene.Materials);

            var extents = scene.CalculateBoundingBox();
            // Shifting by the scene's X size before mirroring maps x to size.X minus x. With
            // size.X of 2, the vertex (0.5, 1, 3) ends at (1.5, 3, 1).
            Vector3 box = new Vector3(extents.X, 0, 0);

            List<IfcTriangulatedFaceSet> triangulatedFaceSets = new List<IfcTriangulatedFaceSet>();
            foreach (var objGroup in scene.Groups)
            {
                if (objGroup.Faces.Count != 0)
                {
                    List<Vector3> transformedVertices = objGroup.Vertices
                        .Select(vertex => Vector3.Transform(Vector3.Subtract(vertex, box), WorldMatrix))
                        .ToList();

                    var faceSet = model.Instances.New<IfcTriangulatedFaceSet>();
                    faceSet.Closed = false;

                    for (int i = 0; i < objGroup.Faces.Count; i++)
                    {
                        Face face = objGroup.Faces[i];
                        // Only the first three indices of each Face are written. Each OBJ vertex
                        // index is offset by the group's vertex count plus one, which turns
                        // relative indices into the 1-based positions IFC uses. With 4 vertices,
                        // -1 becomes 4 and -4 becomes 1.
                        faceSet.CoordIndex.GetAt(i).AddRange(new[]
                        {
                            (IfcPositiveInteger)(face.Indices[0].Vertex + objGroup.Vertices.Count + 1),
                            (IfcPositiveInteger)(face.Indices[1].Vertex + objGroup.Vertices.Count + 1),
                            (IfcPositiveInteger)(face.Indices[2].Vertex + objGroup.Vertices.Count + 1)
                        });
                    }
                    faceSet.Coordinates = model.Instances.New<IfcCartesianPointList3D>(cartesianPointList =>
                    {
                        for (int i = 0; i < transformedVertices.Count; i++)
                        {
                            cartesianPointList.CoordList.GetAt(i).AddRange(new[]
                            {
                                (IfcLengthMeasure)transformedVertices[i].X,
                                (IfcLengthMeasure)transformedVertices[i].Y,
                                (IfcLengthMeasure)transformedVertices[i].Z
                            });
                        }
                    });

                    // Groups without usemtl, or whose id has no MTL entry, get no styled item.
                    if (objGroup.MaterialId != null && surfaceStyles.TryGetValue(objGroup.MaterialId, out var style))
                    {
                        var styleItem = model.Instances.New<Xbim.Ifc4.PresentationAppearanceResource.IfcStyledItem>();
                        styleItem.Styles.Add(style);
                        styleItem.Item = faceSet;
                    }

                    triangulatedFaceSets.Add(faceSet);
                }
            }

            return new TessellatedGeometry(extents, triangulatedFaceSets);
        }
    }
}
