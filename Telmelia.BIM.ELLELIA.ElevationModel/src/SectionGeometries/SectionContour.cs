using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.Shared.DataModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries
{
    /// <summary>
    /// <see cref="SectionContour"/> is position agnostic section information created from a <see cref="BlockElements.Rectangle"/>.
    /// It can be transformed and cloned.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class SectionContour : ITransformCloneable2<SectionContour>
    {
        public SectionContour(SectionPerspective sectionPerspective, float side1, float side2, float minZ, float maxZ)
        {
            SectionPerspective = sectionPerspective;
            Side1 = side1;
            Side2 = side2;
            MinZ = minZ;
            MaxZ = maxZ;
        }

        public SectionPerspective SectionPerspective { get; }

        public float Side1 { get; }

        public float Side2 { get; }

        public float MinZ { get; }

        public float MaxZ { get; }

        public SectionContour CloneTransformed(Matrix3x2 transformationMatrix)
        {
            // Each value is moved on its own axis: sides along X and depths along Y. Any rotation
            // in the matrix mixes in the other coordinate, which is zero here.
            Vector2 transformedSide1 = Vector2.Transform(new Vector2(Side1, 0), transformationMatrix);
            Vector2 transformedSide2 = Vector2.Transform(new Vector2(Side2, 0), transformationMatrix);
            Vector2 transformedMinZ = Vector2.Transform(new Vector2(0, MinZ), transformationMatrix);
            Vector2 transformedMaxZ = Vector2.Transform(new Vector2(0, MaxZ), transformationMatrix);

            // The transform can swap the order, so Side1 and Side2, or MinZ and MaxZ, may come
            // back reversed, for example under a mirror.
            return new SectionContour(SectionPerspective, transformedSide1.X, transformedSide2.X, transformedMinZ.Y, transformedMaxZ.Y);
        }

        /// <summary>
        /// Creates a black <see cref="Polygon"/> according to the section information.
        /// </summary>
        public Polygon CreateRectanglePolygon()
        {
            return CreateRectanglePolygon(Color.Black);
        }

        /// <summary>
        /// Creates a <see cref="Polygon"/> according to the section information with the specified <see cref="Color"/>.
        /// </summary>
        public Polygon CreateRectanglePolygon(Color color)
        {
            // The corners passed are (Side1, MinZ) and (Side2, MaxZ).
            return SectionGeometryUtilities.CreateRectanglePolygon(color, Side1, MinZ, Side2, MaxZ);
        }
    }
}
