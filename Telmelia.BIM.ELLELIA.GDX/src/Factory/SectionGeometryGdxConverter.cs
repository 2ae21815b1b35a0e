/*
 * Turns a section geometry into a SectionContainer holding one exchange Section per simplification
 * level, and memoizes the result per geometry key and material. ConvertGeometryToSectionContainer
 * drives the flow. For each level, GetSectionBlocks picks a block list according to the
 * configuration flags, and the block overload of ConvertGeometryToSection gathers the non-empty
 * polygons from those blocks. The polygon overload then turns each polygon into a vertex list
 * tagged with the material. Nothing in the class removes cache entries, so repeated calls return
 * the same container instance for the converter's whole lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Polygon = Telmelia.BIM.Gdx.Construction.Section.Polygon;

namespace Telmelia.BIM.ELLELIA.GDX.Factory;

/// <summary>
/// Converts section geometry into exchange sections and caches one SectionContainer per
/// GeometryKey and material, holding a Section for every simplification level.
/// </summary>
public sealed class SectionGeometryGdxConverter
{
    public FenestrationGdxConfiguration Configuration { get; }

    /// <summary>
    /// Filled only after all levels of a container convert without throwing, so a failure mid-loop
    /// leaves no partial entry and a later call retries.
    /// </summary>
    private readonly Dictionary<(string GeometryKey, Material Material), SectionContainer> _cachedSectionContainers = new Dictionary<(string GeometryKey, Material Material), SectionContainer>();

    public SectionGeometryGdxConverter(FenestrationGdxConfiguration configuration)
    {
        Configuration = configuration;
    }


    /// <summary>
    /// Returns the cached container when one exists for this key pair; otherwise builds, stores and
    /// returns a new one. Throws ArgumentNullException for a null geometry.
    /// </summary>
    public SectionContainer ConvertGeometryToSectionContainer(Material material, SectionGeometry sectionGeometry)
    {
        if (sectionGeometry == null)
        {
            throw new ArgumentNullException(nameof(sectionGeometry));
        }

        // The cache is keyed by GeometryKey and material, so each material gets its own container.
        if (_cachedSectionContainers.TryGetValue((sectionGeometry.GeometryKey, material), out var sectionContainer))
        {
            return sectionContainer;
        }

        sectionContainer = new SectionContainer(sectionGeometry.GeometryKey);

        // Adds one Section per level from Original to Five, in the order EnumIterator.Iterate
        // yields them.
        foreach (var simplificationLevel in EnumIterator.Iterate(Shared.LogiKal.LogiKalSimplificationLevel.Original, Shared.LogiKal.LogiKalSimplificationLevel.Five))
        {
            var sectionBlocks = GetSectionBlocks(simplificationLevel, sectionGeometry);

            var gdxSection = ConvertGeometryToSection(material, sectionBlocks);
            sectionContainer.Add(simplificationLevel, gdxSection);
        }

        _cachedSectionContainers[(sectionGeometry.GeometryKey, material)] = sectionContainer;

        return sectionContainer;
    }


    /// <summary>
    /// Chooses the blocks for one level: generated blocks when simplification is off, else the
    /// level's simplified blocks, falling back to generated blocks only when those are empty and
    /// the fallback flag is true.
    /// </summary>
    private IReadOnlyList<Database.Model.Block> GetSectionBlocks(Shared.LogiKal.LogiKalSimplificationLevel simplificationLevel, SectionGeometry sectionGeometry)
    {
        if (Configuration.UseSimplifiedPolygons == false)
        {
            // Simplification is globally deactivated
            return sectionGeometry.SectionBlocksGenerated;
        }

        var sectionBlocks = sectionGeometry.SectionBlocksSimplified[simplificationLevel];

        if(sectionBlocks.Count == 0)
        {
            // Currently not computed or failed to compute

            if(Configuration.UseSimplifiedPolygonsFallback == true)
            {
                // Use generated blocks on failing simplification
                return sectionGeometry.SectionBlocksGenerated;
            }
        }

        // Without the fallback, an empty list reaches the converter and yields a Section with no
        // polygons.
        return sectionBlocks;

    }

    private Section ConvertGeometryToSection(Material material, IReadOnlyList<Database.Model.Block> sectionBlocks)
    {
        // Flattens all blocks into one list, keeping only polygon elements that have at least one
        // element and dropping any other block element kinds.
        var sectionPolygons = sectionBlocks.SelectMany(block => block.Elements)
            .OfType<Database.Model.BlockElements.Polygon>().Where(polygon => polygon.Elements.Count > 0).ToList();

        return ConvertGeometryToSection(material, sectionPolygons);
    }


    /// <summary>
    /// Polygons are keyed by their position in the filtered list, so keys run 0..n-1 even when
    /// empty polygons were skipped earlier.
    /// </summary>
    private Section ConvertGeometryToSection(Material material, IReadOnlyList<Database.Model.BlockElements.Polygon> sectionPolygons)
    {

        var gdxSection = new Section();

        for (var polygonIndex = 0; polygonIndex < sectionPolygons.Count; polygonIndex++)
        {
            var gdxVertices = new List<Vertex>();

            // Only each segment's end point becomes a vertex, so a polygon of three lines yields
            // three vertices; start points are assumed to equal the previous segment's end.
            foreach (var sectionElement in sectionPolygons[polygonIndex].Elements)
            {
                switch (sectionElement)
                {

                    case Database.Model.BlockElements.PolygonLine polygonLine:

                        // Section vertices are planar, so Z is fixed at 0.
                        gdxVertices.Add(new Vertex()
                        {
                            Point = new Gdx.Spatial.Point3D(polygonLine.EndPoint.X, polygonLine.EndPoint.Y, 0),
                        });

                        break;

                    case Database.Model.BlockElements.PolygonArc polygonArc:

                        // With SimplifyArcs on, an arc is reduced to its end point, i.e. replaced
                        // by a straight chord.
                        if (Configuration.SimplifyArcs)
                        {
                            gdxVertices.Add(new Vertex()
                            {
                                Point = new Gdx.Spatial.Point3D(polygonArc.EndPoint.X, polygonArc.EndPoint.Y, 0),
                            });
                        }
                        else
                        {
                            throw new NotImplementedException("Currently the export of arcs is not supported due to missing use-cases. If it crashes here there is a problem in the database. Probably missing simplifications or simplifications with arcs. We could simplify arcs but this just hides a critical error. ");
                        }
                        break;

                    default:
                        // Any element that is neither a line nor an arc stops the whole
                        // conversion.
                        throw new ArgumentOutOfRangeException("providedSectionElement", sectionElement, null);
                }
            }

            var gdxPolygon = new Gdx.Construction.Section.Polygon(gdxVertices, material);

            gdxSection.Polygons.Add(polygonIndex, gdxPolygon);
        }

        return gdxSection;
    }

}
