/*
 * Places one marker of radius 20 at any point, deep pink at the origin and orange everywhere else,
 * in the debug depth span with an empty label.
 */
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Color = System.Drawing.Color;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory
{
    /// <summary>
    /// Marks locations with a <see cref="LocationMarkerRenderElement"/>.
    /// </summary>
    public sealed class DebugLocationMarkerRenderFactory : IRenderFactory<Vector2>
    {
        #region IRenderFactory<Vector2>

        /// <inheritdoc />
        public bool SupportsRenderData(Vector2 renderData)
        {
            // Every vector is accepted, because a Vector2 value cannot be null.
            return true;
        }

        /// <inheritdoc />
        public IEnumerable<RenderElement> CreateRenderElements(Vector2 renderData, SectionPerspective perspective)
        {
            // The perspective argument is not used, so a marker sits at the same coordinates in
            // every perspective.
            const int radius = 20;
            Color color = renderData == Vector2.Zero ? Color.DeepPink : Color.Orange;

            yield return new LocationMarkerRenderElement(DepthSpan.DebugDepthSpan, renderData, radius, color, string.Empty);
        }

        #endregion
    }
}
