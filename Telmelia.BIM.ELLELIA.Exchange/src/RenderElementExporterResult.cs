/*
 * Holds the outcome of one GetRenderElements call: the perspective used, the render elements
 * (which that method sorts by depth) and the number given to each section. Both collections must
 * be non-null; the perspective is stored unchecked.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Exchange;

public sealed class RenderElementExporterResult
{
    public RenderElementExporterResult(
        SectionPerspective perspective,
        IReadOnlyList<RenderElement> renderElements,
        IReadOnlyDictionary<Section, int> sectionNumbers)
    {
        Perspective = perspective;
        RenderElements = renderElements ?? throw new ArgumentNullException(nameof(renderElements));
        SectionNumbers = sectionNumbers ?? throw new ArgumentNullException(nameof(sectionNumbers));
    }

    public SectionPerspective Perspective { get; }

    public IReadOnlyList<RenderElement> RenderElements { get; }

    public IReadOnlyDictionary<Section, int> SectionNumbers { get; }
}
