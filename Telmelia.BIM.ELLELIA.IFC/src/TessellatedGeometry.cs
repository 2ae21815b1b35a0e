/*
 * Pairs the face sets built by TesselateModel with the scene size from Scene.CalculateBoundingBox.
 * That size is measured on the vertices before they are mirrored and axis-swapped. The face set
 * list must not be null.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Xbim.Ifc4.GeometricModelResource;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class TessellatedGeometry
    {
        public IReadOnlyList<IfcTriangulatedFaceSet> TriangulatedFaceSets { get; }

        public Vector3 BoundingBox { get; }

        public TessellatedGeometry(Vector3 boundingBox, IReadOnlyList<IfcTriangulatedFaceSet> triangulatedFaceSets)
        {
            TriangulatedFaceSets  = triangulatedFaceSets ?? throw new ArgumentNullException(nameof(triangulatedFaceSets));
            BoundingBox = boundingBox;
        }
    }
}
