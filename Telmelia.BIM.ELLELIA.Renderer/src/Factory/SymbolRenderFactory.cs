/*
 * Turns each path of a symbol's geometry for the configured view into a black symbol element.
 * Paths are mirrored for the interior view, which uses the back pattern, and the front pattern is
 * used otherwise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class SymbolRenderFactory : RenderFactory<SymbolElement, FenestrationElement>
{
	private readonly SymbolView _symbolView;

	public SymbolRenderFactory(SymbolView symbolView)
	{
		_symbolView = symbolView;
	}

	protected override IEnumerable<RenderElement> CreateRenderElements(SymbolElement renderData, SectionPerspective perspective)
	{
		if (renderData is null) throw new ArgumentNullException(nameof(renderData));

		var invertVerticalAxis = perspective == SectionPerspective.Interior;

		// Layer overrides take precedence, with the Interior key setting the start depth and the
		// Exterior key the end depth. Otherwise the symbol defaults apply.
		if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Interior, out var startDepth))
		{
			startDepth = DepthSpan.SymbolDepthSpan.Interior;
		}

		if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Exterior, out var endDepth))
		{
			endDepth = DepthSpan.SymbolDepthSpan.Exterior;
		}

		var depthSpan = new DepthSpan(startDepth, endDepth);

		// The view chosen at construction selects the geometry, and every path shares the same
		// depth span.
		var symbolGeometry = renderData.SymbolDescription.SymbolGeometry[_symbolView];
		foreach (var path in symbolGeometry.Path)
		{
			var points = path;
			if (invertVerticalAxis)
			{
				points = GeometricalFunctions.MirrorAlongYAxis(points);
			}

			var pattern = perspective == SectionPerspective.Interior ? symbolGeometry.BackPattern : symbolGeometry.FrontPattern;

			var element = new SymbolRenderElement(depthSpan, points, Color.Black, pattern);
			element.LinkedData.AddRange(renderData.Origin.AffectedData);
			yield return element;
		}
	}
}
