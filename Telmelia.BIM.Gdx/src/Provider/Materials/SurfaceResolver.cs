/*
 * Works out surface colors for a node payload and passes them to a PayloadSurfaceCollector. A
 * glass pane gets one surface for the whole part, with a null tag. A profile part gets one surface
 * per polygon in every section of its repository, each tagged with the polygon's index and the
 * section key. The color comes from the payload's own color or coating first, then from
 * DefaultColors by material, and otherwise null is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Provider.Geometry;
using Telmelia.BIM.Gdx.Provider.Strategies.Surface;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Provider.Materials
{
    public sealed class SurfaceResolver
    {
        public Dictionary<Material, SurfaceColor> DefaultColors { get; } = new Dictionary<Material, SurfaceColor>();

        public void ResolveSurfaces(NodePayload payload, PayloadSurfaceCollector collector)
        {
            if (payload == null)
                throw new ArgumentNullException(nameof(payload));
            if (collector == null)
                throw new ArgumentNullException(nameof(collector));

            // Payloads of any other type leave the collector untouched.
            switch (payload)
            {
                case GlassPane glass:
                    ResolveSurfaces(glass, collector);
                    break;
                case ProfilePart profilePart:
                    ResolveSurfaces(profilePart, collector);
                    break;
            }
        }

        private void ResolveSurfaces(GlassPane glassPane, PayloadSurfaceCollector collector)
        {
            // Precedence is the pane's own color, then the default for its technical material,
            // then null.
            if (glassPane.SurfaceColor != null)
                collector.AddPartSurface(glassPane.SurfaceColor, null);
            else if (DefaultColors.TryGetValue(glassPane.TechnicalMaterial, out var color))
                collector.AddPartSurface(color, null);
            else
                collector.AddPartSurface(null, null);
        }

        private void ResolveSurfaces(ProfilePart profilePart, PayloadSurfaceCollector collector)
        {
            // If the Original-level section has exactly one polygon, the profile counts as flat,
            // and every polygon at every level then gets the inside coating.
            bool isFlat = profilePart.SectionRepository.TryGetValue(LogiKalSimplificationLevel.Original, out var section)
                          && section.Polygons.Count == 1;
            var pivot = new PivotNormal();

            foreach (var repoPair in profilePart.SectionRepository)
            {
                var sectionBB = repoPair.Value.Bounds(pivot);

                foreach (var polyPair in repoPair.Value.Polygons.Select((polygon, index) => new KeyValuePair<int, Polygon>(index, polygon)))
                {
                    SurfaceColor partSurface;

                    if (isFlat)
                    {
                        partSurface = profilePart.Coatings.InsideCoating;
                    }
                    else
                    {
                        // Foam and gasket polygons take the isolator coating whatever their
                        // position.
                        if (polyPair.Value.Material == Material.Foam || polyPair.Value.Material == Material.Gasket)
                        {
                            partSurface = profilePart.Coatings.IsolatorCoating;
                        }
                        else
                        {
                            var polyBB = polyPair.Value.Bounds(pivot);
                            // Negating both sides leaves the distances below unchanged. Example:
                            // section P0.Y=0 and P1.Y=100, polygon P0.Y=80 and P1.Y=100; the
                            // P1-side distance is 0 and the P0-side distance is 80, so the polygon
                            // counts as outside.
                            double sectionTopV = -sectionBB.P1.Y, sectionBottomV = -sectionBB.P0.Y;
                            double polyTopV = -polyBB.P1.Y, polyBottomV = -polyBB.P0.Y;
                            // Equal distances fall to the inside coating.
                            bool isOutside = Math.Abs(polyTopV - sectionTopV) < Math.Abs(polyBottomV - sectionBottomV);
                            partSurface = isOutside ? profilePart.Coatings.OutsideCoating : profilePart.Coatings.InsideCoating;
                        }
                    }

                    // Pairs the polygon index with the section key, so the same index at different
                    // simplification levels yields distinct tags.
                    var tag = new IntModelPartTag<Polygon>(polyPair.Key, repoPair.Key);

                    // A null coating falls back to the default for the polygon's material, then to
                    // null.
                    if (partSurface != null)
                    {
                        collector.AddPartSurface(partSurface, tag);
                    }
                    else
                    {
                        if (DefaultColors.TryGetValue(polyPair.Value.Material, out var color))
                            collector.AddPartSurface(color, tag);
                        else
                            collector.AddPartSurface(null, tag);
                    }
                }
            }
        }
    }
}
