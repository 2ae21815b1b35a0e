/*
 * Keeps a glass pane's two contours in a normalised frame and rebuilds them in the contour's own
 * frame on demand. The constructor maps both contours with contourA's system, so contourB is
 * assumed to share that frame. ContourA and ContourB are served from Dirty caches that apply
 * ContourMatrix to the normed paths. Any Changed event on a normed path marks its cache dirty, so
 * the next read reflects the edit.
 */
using System;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Core;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Construction
{
    public sealed class GlassPane : NodePayload, ISurfaceablePart
    {
        private readonly Dirty<Path> _contourA;
        private readonly Dirty<Path> _contourB;

        public Guid SurfaceIdentifier { get; } = Guid.NewGuid();

        public GlassPane(Path contourA, Path contourB, Material material, SurfaceColor surfaceColor, bool isDummyPane)
        {
            if (contourA == null) throw new ArgumentNullException(nameof(contourA));
            if (contourB == null) throw new ArgumentNullException(nameof(contourB));

            // Material and colour are stored without null checks, unlike the two contours.
            TechnicalMaterial = material;
            SurfaceColor = surfaceColor;
            IsDummyPane = isDummyPane;

            ContourMatrix = contourA.System.MappingFrom();

            var contourToWorld = contourA.System.MappingTo();

            NormedContourA = new Path(contourA);
            NormedContourA.Transform(contourToWorld);

            NormedContourB = new Path(contourB);
            NormedContourB.Transform(contourToWorld);

            // Created dirty with a null payload, so the first read of ContourA runs the update and
            // the null is never returned.
            _contourA = new Dirty<Path>(null, () =>
            {
                var result = new Path(NormedContourA);
                result.Transform(ContourMatrix);
                return result;
            }, true);

            _contourB = new Dirty<Path>(null, () =>
            {
                var result = new Path(NormedContourB);
                result.Transform(ContourMatrix);
                return result;
            }, true);

            // These handlers are what keep ContourA and ContourB in sync when a caller edits
            // NormedContourA or NormedContourB through the public getters.
            NormedContourA.Changed += path => _contourA.Set();
            NormedContourB.Changed += path => _contourB.Set();
        }

        /// <summary>
        /// Appends the contour's own mapping to the node's hierarchy matrix, so world placement
        /// includes the contour frame.
        /// </summary>
        public override Matrix3D WorldMatrix => base.WorldMatrix.Multiply(ContourMatrix);

        public Matrix3D ContourMatrix { get; }

        public Path NormedContourA
        {
            get;
        }

        public Path NormedContourB { get; }

        public Path ContourA => _contourA.Checked;

        public Path ContourB => _contourB.Checked;

        public bool IsDummyPane { get; }

        public Material TechnicalMaterial { get; }

        public SurfaceColor SurfaceColor { get; }
    }
}
