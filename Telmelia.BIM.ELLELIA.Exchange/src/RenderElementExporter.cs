/*
 * Builds the render elements of a construction's elevation for one perspective. GetRenderElements
 * refreshes an ElevationBridge from the construction and passes each fenestration element to every
 * enabled render factory that supports it. It can then add cross-section line elements and sorts
 * all of them by depth. The boolean properties pick the factories and take effect on the next
 * call; section numbers assigned on the way are returned with the elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Renderer.Factory;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.Collections;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Exchange;

public sealed class RenderElementExporter
{
    private readonly Construction _construction;
    private readonly CrossSectionLineContainer _crossSectionLineContainer;

    public RenderElementExporter(
        Construction construction,
        CrossSectionLineContainer crossSectionLineContainer)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _crossSectionLineContainer = crossSectionLineContainer ??
                                     throw new ArgumentNullException(nameof(crossSectionLineContainer));
    }

    /// <summary>
    /// Profile distances, symbols, measure lines and cross-section lines are on by default; section
    /// numbers and restriction violations stay off until set.
    /// </summary>
    public bool CreateProfileDistances { get; set; } = true;

    public bool CreateSymbols { get; set; } = true;

    public bool CreateMeasureLines { get; set; } = true;

    public bool CreateCrossSectionLines { get; set; } = true;

    public bool CreateSectionNumbers { get; set; }

    public bool CreateRestrictionViolations { get; set; }

    public RenderElementExporterResult GetRenderElements(
        SectionPerspective perspective,
        SymbolView symbolView)
    {
        var absolutes = _construction.Size.CalculateAbsolutes();

        var elevationBridge = new ElevationBridge(_construction);
        // The elevation is re-evaluated with UpdateEverything on every call before any
        // fenestration element is read.
        elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);

        var violationCache = new Dictionary<Guid, SKPicture>();

        // Filled only by the section number factory and always returned, so it is empty when
        // CreateSectionNumbers is false. Sections are matched through SectionIdEqualityComparer,
        // positions through a comparer built with 10f rather than exact equality.
        var sectionNumberCache = new Dictionary<Section, int>(new SectionIdEqualityComparer());
        var sectionNumberPositions = new HashSet<System.Numerics.Vector2>(
            new Shared.Math.VectorEqualityComparer(10f));

        // Profile and filling factories always run; the optional ones are appended in this fixed
        // order, which sets the element order per fenestration element before sorting.
        var renderFactories = new List<IRenderFactory<FenestrationElement>>
        {
            new ProfileRenderFactory(false, false),
            new FillingRenderFactory()
        };

        if (CreateSymbols)
        {
            renderFactories.Add(new SymbolRenderFactory(symbolView));
        }

        if (CreateMeasureLines)
        {
            renderFactories.Add(new MeasureLineRenderFactory());
        }

        if (CreateRestrictionViolations)
        {
            renderFactories.Add(new RestrictionRenderFactory(violationCache));
        }

        if (CreateProfileDistances)
        {
            renderFactories.Add(new ProfileDistanceRenderFactory());
        }

        if (CreateSectionNumbers)
        {
            renderFactories.Add(new SectionNumberRenderFactory(
                sectionNumberCache,
                sectionNumberPositions,
                absolutes));
        }

        var renderElements = new List<RenderElement>();

        // Every supporting factory adds its output, so one fenestration element can yield elements
        // from several factories, or none.
        foreach (var fenestrationElement in elevationBridge.FenestrationElements)
        {
            foreach (var renderFactory in renderFactories.Where(renderFactory => 
                         renderFactory.SupportsRenderData(fenestrationElement)))
            {
                renderElements.AddRange(
                    renderFactory.CreateRenderElements(fenestrationElement, perspective));
            }
        }

        if (CreateCrossSectionLines)
        {
            var factory = new CrossSectionLineRenderFactory(absolutes.GetSize());
            foreach (var crossSectionLine in _crossSectionLineContainer.Items)
            {
                renderElements.AddRange(
                    factory.CreateRenderElements(crossSectionLine, perspective));
            }
        }

        // Pictures cached by the restriction factory are disposed once all elements exist; the
        // cache is empty when violations are off.
        violationCache.Values.DisposeAll();
        violationCache.Clear();

        var renderElementDepthComparer = new RenderElementDepthSpanComparer(perspective);
        // List.Sort is not stable, so elements of equal depth need not keep the order they were
        // added in.
        renderElements.Sort(renderElementDepthComparer);

        return new RenderElementExporterResult(perspective, renderElements, sectionNumberCache);
    }
}
