/*
 * Assigns a material and a color to every surfaceable part in a node tree. ResolveTree walks the
 * tree depth first and, for each profile, glass or hardware payload, calls the matching
 * ResolveSurfaceableParts overload, which builds one map from parts to SurfaceResolved. Colors
 * come from the part's own coatings or colors first, and then from the material-to-color defaults
 * given at construction. The per-payload maps are keyed by SurfaceIdentifier through
 * SurfaceablePartComparer and are gathered into a SurfacesResolved.
 */
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction {
    /// <summary>
    /// Maps every surfaceable part (see <see cref="ISurfaceablePart"/>) to individual color.
    /// </summary>
    public sealed class SurfaceResolver : ISurfaceablePartResolver<ProfilePart>, ISurfaceablePartResolver<GlassPane>, ISurfaceablePartResolver<HardwarePart> {
        /// <summary>
        /// Material - surface color mapping.
        /// </summary>
        private readonly IReadOnlyDictionary<Material, SurfaceColor> _defaultColors;

        /// <summary>
        /// Initializes an instance of <see cref="SurfaceResolver"/>.
        /// </summary>
        /// <param name="defaultColors">Material-surface color mapping.</param>
        public SurfaceResolver(IReadOnlyDictionary<Material, SurfaceColor> defaultColors) {
            _defaultColors = defaultColors ?? throw new ArgumentNullException(nameof(defaultColors));
        }

        /// <summary>
        /// Resolves surfaces of entire (sub-)tree of nodes.
        /// </summary>
        /// <param name="root">Root of tree</param>
        /// <returns>Instance of <see cref="SurfacesResolved"/> that encloses all nodes of root's containing tree.</returns>
        public SurfacesResolved ResolveTree(Node root) {
            if(root == null) {
                throw new ArgumentNullException(nameof(root));
            }
            var result = new Dictionary<NodePayload, IReadOnlyDictionary<ISurfaceablePart, SurfaceResolved>>();
            ResolveTree(result, root);
            return new SurfacesResolved(result);
        }

        private void ResolveTree(Dictionary<NodePayload, IReadOnlyDictionary<ISurfaceablePart, SurfaceResolved>> result, Node node) {
            // Each matching payload is added with Dictionary.Add, so a payload reached at two
            // nodes throws ArgumentException. Nodes with other payloads add nothing, but their
            // children are still visited.
            switch(node.Payload) {
                case ProfilePart profilePart:
                    result.Add(node.Payload, ResolveSurfaceableParts(profilePart));
                    break;
                case GlassPane glassPart:
                    result.Add(node.Payload, ResolveSurfaceableParts(glassPart));
                    break;
                case HardwarePart hardwarePart:
                    result.Add(node.Payload, ResolveSurfaceableParts(hardwarePart));
                    break;
            }
            foreach(Node child in node.Controller.Children) {
                ResolveTree(result, child);
            }
        }

        public Dictionary<ISurfaceablePart, SurfaceResolved> ResolveSurfaceableParts(ProfilePart payload) {
            Dictionary<ISurfaceablePart, SurfaceResolved> result = CreateDictionary();
            // Levels are visited in enum order, and a polygon already mapped keeps its first
            // color. Keys compare by the Guid each Polygon gets on construction, so this skips
            // only the same instance shared by two levels, not an equal copy.
            foreach(LogiKalSimplificationLevel simplicationLevel in EnumIterator.IterateAll<LogiKalSimplificationLevel>()) {
                if(payload.SectionRepository.Sections.TryGetValue(simplicationLevel, out var section)) {
                    // With zero or one polygon, each polygon takes the inside coating ahead of the
                    // material test.
                    bool insideContourCompromised = section.Polygons.Count <= 1;
                    var bounds = section.Bounds(new PivotNormal());
                    foreach(Polygon polygon in section.Polygons) {
                        if(!result.ContainsKey(polygon)) {
                            SurfaceColor newColor;
                            if(insideContourCompromised) {
                                newColor = payload.Coatings.InsideCoating;
                            } else if(polygon.Material == Material.Foam || polygon.Material == Material.Gasket) {
                                newColor = payload.Coatings.IsolatorCoating;
                            } else {
                                // The Y values are negated before comparing. For a section
                                // spanning Y 0 to 10 and a polygon spanning 7 to 10, minY=-10,
                                // maxY=0, polygonMinY=-10 and polygonMaxY=-7, and |0| < |-7| gives
                                // the outside coating. Ties go to the inside coating.
                                var polygonBounds = polygon.Bounds(new PivotNormal());
                                double minY = -bounds.P1.Y;
                                double maxY = -bounds.P0.Y;
                                double polygonMinY = -polygonBounds.P1.Y;
                                double polygonMaxY = -polygonBounds.P0.Y;
                                newColor = Math.Abs(polygonMinY - minY) < Math.Abs(polygonMaxY - maxY)
                                    ? payload.Coatings.OutsideCoating
                                    : payload.Coatings.InsideCoating;
                            }
                            // A null coating falls back to the material's default color; without
                            // one, the color stays null, which SurfaceResolved accepts.
                            if(newColor == null && _defaultColors.TryGetValue(polygon.Material, out SurfaceColor defaultColor)) {
                                newColor = defaultColor;
                            }
                            result.Add(polygon, new SurfaceResolved(polygon.Material, newColor));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The pane's own color comes first, then the default for its technical material, then
        /// null; the map has one entry keyed by the pane itself.
        /// </summary>
        public Dictionary<ISurfaceablePart, SurfaceResolved> ResolveSurfaceableParts(GlassPane payload) {
            Dictionary<ISurfaceablePart, SurfaceResolved> result = CreateDictionary();
            SurfaceColor newColor;
            if(payload.SurfaceColor != null) {
                newColor = payload.SurfaceColor;
            } else if(_defaultColors.TryGetValue(payload.TechnicalMaterial, out SurfaceColor defaultColor)) {
                newColor = defaultColor;
            } else {
                newColor = null;
            }

            result.Add(payload, new SurfaceResolved(payload.TechnicalMaterial, newColor));
            return result;
        }

        /// <summary>
        /// Each reference keeps its own color with Material.Undefined and no default lookup; two
        /// references with the same SurfaceIdentifier make Add throw.
        /// </summary>
        public Dictionary<ISurfaceablePart, SurfaceResolved> ResolveSurfaceableParts(HardwarePart payload) {
            Dictionary<ISurfaceablePart, SurfaceResolved> result = CreateDictionary();
            foreach(GeometryReference geometryReference in payload.GeometryReferences) {
                result.Add(geometryReference, new SurfaceResolved(Material.Undefined, geometryReference.SurfaceColor));
            }
            return result;
        }

        /// <summary>
        /// The comparer makes keys match by SurfaceIdentifier, not by the parts' own Equals.
        /// </summary>
        private static Dictionary<ISurfaceablePart, SurfaceResolved> CreateDictionary() =>
            new Dictionary<ISurfaceablePart, SurfaceResolved>(new SurfaceablePartComparer());
    }
}
