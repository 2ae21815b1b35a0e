/*
 * Places the warning picture, scaled by 10, at the centre of a violation contour's bounding box.
 * The picture is created once and stored in the caller's dictionary under the resource identifier,
 * so later elements reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class RestrictionRenderFactory : RenderFactory<RestrictionViolationElement, FenestrationElement>
{
	private readonly Dictionary<Guid, SKPicture> _cachedPictures;

	public RestrictionRenderFactory(Dictionary<Guid, SKPicture> cachedPictures)
	{
		_cachedPictures = cachedPictures ?? throw new ArgumentNullException(nameof(cachedPictures));
	}

	protected override IEnumerable<RenderElement> CreateRenderElements(RestrictionViolationElement renderData, SectionPerspective perspective)
	{
		if (renderData is null) throw new ArgumentNullException(nameof(renderData));

		var resource = ResourceImageLoader.WarningImage;
		if (!_cachedPictures.TryGetValue(resource.UniqueIdentifier, out var picture))
		{
			_cachedPictures[resource.UniqueIdentifier] = picture = resource.ToSkPicture();
		}

		// The component-wise minimum and maximum give the bounding box, and an empty contour makes
		// Aggregate throw.
		var minCorner = renderData.ViolationContour.Aggregate(Vector2.Min);
		var maxCorner = renderData.ViolationContour.Aggregate(Vector2.Max);
		var centerPoint = minCorner + ((maxCorner - minCorner) / 2);
		// Offsetting by half the picture size times 10 centres it, e.g. a 20 by 16 picture at
		// centre (500, 300) starts at (400, 220).
		var topLeft = new Vector2(centerPoint.X - picture.CullRect.Width / 2f * 10, centerPoint.Y - picture.CullRect.Height / 2f * 10);

		var renderPoint = topLeft;
		if (perspective == SectionPerspective.Interior)
		{
			renderPoint.X = centerPoint.X + picture.CullRect.Width / 2f * 10;
			renderPoint = GeometricalFunctions.MirrorAlongYAxis(renderPoint);
		}

		var matrix = SKMatrix.Identity;
		// Concat applies its second matrix first, so picture coordinates are scaled by 10 and then
		// moved to the render point.
		matrix = SKMatrix.Concat(matrix, SKMatrix.CreateTranslation(renderPoint.X, renderPoint.Y));
		matrix = SKMatrix.Concat(matrix, SKMatrix.CreateScale(10f, 10f));

		var renderElement = new RestrictionRenderElement(DepthSpan.RestrictionDepthSpan, picture, matrix);
		renderElement.LinkedData.AddRange(renderData.Origin.AffectedData);
		yield return renderElement;
	}
}
