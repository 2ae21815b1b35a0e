/*
 * Emits one numbered label per distinct section location of a profile, centred between the
 * location's start and end points. The caller's location set and number dictionary persist across
 * calls, so an already labelled point is skipped and a section keeps its first number.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class SectionNumberRenderFactory : RenderFactory<ProfileElement, FenestrationElement>
{
	private readonly Dictionary<Section, int> _cachedSectionNumbers;
	private readonly HashSet<Vector2> _cachedSectionLocations;
	private readonly FieldAbsolutes _constructionAbsolutes;

	public SectionNumberRenderFactory(Dictionary<Section, int> cachedSectionNumbers, HashSet<Vector2> cachedSectionLocations, FieldAbsolutes constructionAbsolutes)
	{
		_cachedSectionNumbers = cachedSectionNumbers ?? throw new ArgumentNullException(nameof(cachedSectionNumbers));
		_cachedSectionLocations = cachedSectionLocations ?? throw new ArgumentNullException(nameof(cachedSectionLocations));
		_constructionAbsolutes = constructionAbsolutes ?? throw new ArgumentNullException(nameof(constructionAbsolutes));
	}

	protected override IEnumerable<RenderElement> CreateRenderElements(ProfileElement renderData, SectionPerspective perspective)
	{
		if (renderData is null) throw new ArgumentNullException(nameof(renderData));

		// Interior views mirror each label box, while the text itself is passed unchanged.
		var invertVerticalAxis = perspective == SectionPerspective.Interior;
		foreach (var sectionLocation in renderData.SectionLocations)
		{
			var startPoint = _constructionAbsolutes[sectionLocation.StartLocation.Origin];
			var endPoint = _constructionAbsolutes[sectionLocation.EndLocation.Origin];

			var locationPoint = (startPoint + endPoint) / 2;
			// Add returns false for a midpoint already seen, which suppresses duplicate labels.
			if (_cachedSectionLocations.Add(locationPoint))
			{
				if (!_cachedSectionNumbers.TryGetValue(sectionLocation.SectionInstance.Section, out var sectionNumber))
				{
					// Numbers follow first appearance, so with two sections known a new one gets
					// 3.
					_cachedSectionNumbers[sectionLocation.SectionInstance.Section] = sectionNumber = _cachedSectionNumbers.Count + 1;
				}

				var sectionText = sectionNumber.ToString();
				// Width is in units of 100: one or two digits give 1, three give 1.5 and four give
				// 2. The box is 100 tall.
				var width = sectionText.Length < 2 ? 1 : (sectionText.Length / 2f);

				// In a rectangle around that origin
				var polygon = new List<Vector2>(4)
				{
					new(locationPoint.X - width * 100 / 2f, locationPoint.Y - 50),
					new(locationPoint.X - width * 100 / 2f, locationPoint.Y + 50),
					new(locationPoint.X + width * 100 / 2f, locationPoint.Y + 50),
					new(locationPoint.X + width * 100 / 2f, locationPoint.Y - 50),
				};

				if (invertVerticalAxis)
				{
					// When we need to invert we do that
					polygon = GeometricalFunctions.MirrorAlongYAxis(polygon);
				}

				// Create our render instruction and link it to our render data
				var sectionNumberRenderElement = new SectionNumberRenderElement(DepthSpan.SectionNumberDepthSpan, polygon, sectionText);
				// Only the profile itself is linked here.
				sectionNumberRenderElement.LinkedData.Add(renderData);

				yield return sectionNumberRenderElement;
			}
		}
	}
}
