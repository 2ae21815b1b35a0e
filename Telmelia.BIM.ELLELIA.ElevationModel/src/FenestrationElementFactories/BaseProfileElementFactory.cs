namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;

using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Math;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class is responsible for creating profile elements based on given construction and edge data.
/// It extends the <see cref="FenestrationElementFactory{T}"/> class and overrides the <see cref="CreateElements"/> method
/// to build fenestration elements with specific attributes such as color, section geometry, and articles.
/// </summary>
public sealed class BaseProfileElementFactory : FenestrationElementFactory<IReadOnlyList<Edge>>
{
    private readonly ProfileConnectionFactory<Edge> _profileConnectionFactory;
    private readonly ProfileConnectionAnalyzer<Edge> _profileConnectionAnalyzer;

    /// <inheritdoc cref="FenestrationElementFactory{T}.FenestrationElementFactory"/>
    public BaseProfileElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes, ElevationDepthMap depthMap, StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider)
        : base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
    {
        // Wrapping the factory in a cache lets GetProfileRange and the analyzer share the
        // connections they build for the same edge, keyed by its unique identifier.
        _profileConnectionFactory = new ProfileConnectionFactoryCache<Edge>(new BaseProfileConnectionFactory(Construction), new UniqueIdentifiableComparer());
        _profileConnectionAnalyzer = new ProfileConnectionAnalyzer<Edge>(_profileConnectionFactory);
    }

    /// <inheritdoc />
    public override IEnumerable<FenestrationElement> CreateElements(IReadOnlyList<Edge> elementData)
    {
        // This method uses yield return, so both argument checks run on the first enumeration, not
        // when the method is called.
        if (elementData is null)
        {
            throw new ArgumentNullException(nameof(elementData));
        }

        if (elementData.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(elementData));
        }

        var elevationGridPayload = Construction.ElevationGridPayload;
        var suite = elevationGridPayload.SystemContainer.Suite.Item;

        // A perspective with no base colour is left out of the dictionary and is not stored as
        // null. This dictionary is built once and shared by every bar that is not a double
        // casement.
        var colorsBaseProfile = new Dictionary<SectionPerspective, ModelColor>();
        var outsideProfileColor = FenestrationElementColor.GetBaseProfileColor(SectionPerspective.Outside);
        if (outsideProfileColor is not null)
        {
            colorsBaseProfile.Add(SectionPerspective.Outside, outsideProfileColor);
        }

        var insideProfileColor = FenestrationElementColor.GetBaseProfileColor(SectionPerspective.Inside);
        if (insideProfileColor is not null)
        {
            colorsBaseProfile.Add(SectionPerspective.Inside, insideProfileColor);
        }

        var changedEdges = BuildProfileBars(elementData);

        foreach (var edges in changedEdges)
        {
            // The first edge stands for the whole bar. The section, depth, side, element id and
            // double casement colours are all read from it alone.
            var edge = edges[0];

            var instance = edge.GetPayload<SectionGridPayload>().SectionInstance;

            var sectionGeometry = SectionGeometryProvider.ProvideSectionGeometry(instance, ProfileUsageType.BaseProfile);
            // If the section geometry is invalid, the whole bar is skipped and produces no
            // element.
            if (sectionGeometry.IsValid() is false)
            {
                continue;
            }

            var startConnection = _profileConnectionAnalyzer.GetProfileConnectionMinimum(FieldAbsolutes, edges);
            var endConnection = _profileConnectionAnalyzer.GetProfileConnectionMaximum(FieldAbsolutes, edges);

            var depthMapItem = DepthMap.GetDepthMapItemForEdge(edge);
            var side = edge.GetSurfaceSideNumber(depthMapItem.Insertion);
            // Worked example: GlassZ 40 on the insertion side and GlassPosition 16 give a glass
            // thickness of 24.
            var glassThickness = instance.InstanceSide(side).GlassZ - depthMapItem.GlassPosition;

            // This dictionary stays empty, so every element gets no layer depths.
            var depthSpanOverride = new Dictionary<SectionPerspective, float>();

            var articleKey = ArticleKeyFactory.CreateArticleKey(suite, sectionGeometry.SectionBlocks);

            var edgeGuid = StatusRelations.ElementIds[edge.UniqueIdentifier];
            var origin = new FenestrationElementOrigin(edges, edgeGuid);

            IReadOnlyDictionary<SectionPerspective, ModelColor> colorsFromDoubleCasement;
            // For double casement sections, the colours come only from that lookup. A perspective
            // with no double casement colour is left out and is not filled from the base profile
            // colours.
            if (instance.Section.DoubleCasement != DoubleCasementUsageType.None)
            {
                var doubleCasementProfileColors = new Dictionary<SectionPerspective, ModelColor>();
                var outsideDoubleCasementColor = FenestrationElementColor.GetDoubleCasementProfileColor(edge, SectionPerspective.Outside);
                if (outsideDoubleCasementColor is not null)
                {
                    doubleCasementProfileColors.Add(SectionPerspective.Outside, outsideDoubleCasementColor);
                }

                var insideDoubleCasementColor = FenestrationElementColor.GetDoubleCasementProfileColor(edge, SectionPerspective.Inside);
                if (insideDoubleCasementColor is not null)
                {
                    doubleCasementProfileColors.Add(SectionPerspective.Inside, insideDoubleCasementColor);
                }

                colorsFromDoubleCasement = doubleCasementProfileColors;
            }
            else
            {
                colorsFromDoubleCasement = colorsBaseProfile;
            }

            var edgesList = edges.Select(item =>
                new SectionLocation(item.GetPayload<SectionGridPayload>().SectionInstance,
                            new LocationSnapshot(item.StartNode, FieldAbsolutes[item.StartNode]),
                            new LocationSnapshot(item.EndNode, FieldAbsolutes[item.EndNode])
                    )
                )
                .ToList();

            yield return new ProfileElement(
                origin,
                new MaterialData(suite.SuiteDefinition.Material, colorsFromDoubleCasement),
                new LayerData(glassThickness, depthSpanOverride),
                ProfileUsageType.BaseProfile,
                articleKey,
                sectionGeometry,
                edgesList,
                startConnection,
                endConnection);
        }
    }

    /// <summary>
    /// Builds a 2D list of Edge objects representing profile bars from a given list of edges.
    /// Each inner list contains edges that are adjacent to each other and share the same profile.
    /// </summary>
    /// <param name="edges">The original list of Edge objects to be processed and grouped.</param>
    /// <returns>A 2D list of Edge objects, grouped by their proximity and adjacency.</returns>
    private IReadOnlyList<IReadOnlyList<Edge>> BuildProfileBars(IReadOnlyList<Edge> edges)
    {
        // A stack built from the list pops in reverse input order. Bars are therefore formed by
        // walking the input from its last edge to its first.
        var stack = new Stack<Edge>(edges);
        var profileBars = new List<List<Edge>>();

        // ToDictionary throws if two edges share a UniqueIdentifier.
        var dictionary = edges.ToDictionary(edge => edge.UniqueIdentifier, GetProfileRange);

        List<Edge>? group = null;
        while (stack.Count > 0)
        {
            var edge = stack.Pop();
            var section = edge.GetSection();
            var currentRange = dictionary[edge.UniqueIdentifier];

            // && binds looser than &, so the null check still guards both tests. The new edge is
            // compared only with the last edge added to the current group. Two edges that touch,
            // but are not consecutive in pop order, therefore end up in separate bars.
            if (group is not null && IsNextTo(currentRange, dictionary[group[^1].UniqueIdentifier], 1f) & section.Section.Profile == group[^1].GetSection().Section.Profile)
            {
                group.Add(edge);
                continue;
            }

            group = [edge];
            profileBars.Add(group);
        }

        return profileBars;
    }

    /// <summary>
    /// Retrieves the profile range for a given Edge based on its start and end connections.
    /// </summary>
    /// <param name="edge">The Edge object for which to retrieve the profile range.</param>
    /// <returns>A Range struct representing the minimum and maximum Vector2 connections.</returns>
    private Range<System.Numerics.Vector2> GetProfileRange(Edge edge)
    {
        // The absolute start and end connection locations give the bar's extent for the adjacency
        // test.
        var min = _profileConnectionFactory.CreateStartConnection(FieldAbsolutes, edge).Location.Absolute;
        var max = _profileConnectionFactory.CreateEndConnection(FieldAbsolutes, edge).Location.Absolute;
        return new Range<System.Numerics.Vector2>(min, max);
    }

    /// <summary>
    /// Checks if two line segments are next to each other within the given epsilon distance.
    /// </summary>
    /// <param name="line1">First line segment represented as a Range struct containing Vector2 min and max points.</param>
    /// <param name="line2">Second line segment represented as a Range struct containing Vector2 min and max points.</param>
    /// <param name="epsilon">The maximum allowable distance between the endpoints of two lines for them to be considered 'next' to each other.</param>
    /// <returns>True if the two line segments are next to each other within the given epsilon distance, otherwise false.</returns>
    private static bool IsNextTo(Range<System.Numerics.Vector2> line1, Range<System.Numerics.Vector2> line2, float epsilon)
    {
        // Any pair of end points within epsilon counts as touching. For example, (0,0)-(0,1000)
        // and (0,1000.5)-(0,2000) are next to each other with epsilon 1 because the first maximum
        // meets the second minimum.
        return line1.Minimum.AlmostEqual(line2.Minimum, epsilon) ||
               line1.Maximum.AlmostEqual(line2.Maximum, epsilon) ||
               line1.Minimum.AlmostEqual(line2.Maximum, epsilon) ||
               line1.Maximum.AlmostEqual(line2.Minimum, epsilon);
    }
}
