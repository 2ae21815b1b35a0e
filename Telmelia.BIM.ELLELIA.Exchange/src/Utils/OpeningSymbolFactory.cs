using System;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils;

public sealed class OpeningSymbolFactory : IOpeningSymbolFactory
{
	private readonly Construction _construction;

	public OpeningSymbolFactory(Construction construction)
	{
		_construction = construction ?? throw new ArgumentNullException(nameof(construction));
	}

	/// <summary>
	/// A right angle in radians, about 1.5708.
	/// </summary>
	private const float Angle = (float) (Math.PI / 2);

	/// <summary>
	/// One swing symbol per side-hung window and door sash that a horizontal cut through the middle of the
	/// construction's height passes, drawn as seen from outside: X runs along the construction, Y across it
	/// (towards the inside). The open leaf stands square to the wall from its hinge; the arc runs from its free end
	/// back to the closed position. The interior perspective gets the symbols mirrored.
	/// </summary>
	public IReadOnlyList<OpeningSymbol> CreateOpeningSymbols(Telmelia.BIM.ELLELIA.Database.Model.SectionPerspective perspective)
	{
		var size = _construction.Size.CalculateAbsolutes().GetSize();
		var openingPoints = new SwingSymbolOpeningPointsCalculator(_construction).BuildByCut(
			new Vector2(0, size.Y / 2),
			new Vector2(size.X, size.Y / 2),
			DatabaseSashType.WindowInside, DatabaseSashType.WindowOutside, DatabaseSashType.DoorInside, DatabaseSashType.DoorOutside);

		var openingSymbols = new List<OpeningSymbol>();
		foreach (var points in openingPoints)
		{
			var direction = SashClassificator.GetOpeningDirection(points.Sashtype);
			var classification = SashClassificator.Classification(points.Sashtype);
			if (direction is not (SashOpeningDirection.Left or SashOpeningDirection.Right) ||
			    classification is not (SashClassification.Door or SashClassification.Window))
			{
				continue;
			}

			var isInsideOpening = points.Sashtype.AsDataBaseType() is DatabaseSashType.WindowInside or DatabaseSashType.DoorInside;
			// Seen from outside, a sash opening inwards to the right hangs on the left end of its opening, one
			// opening outwards to the right on the right end (and the other way round for the left).
			var hingeOnStart = (direction == SashOpeningDirection.Right) == isInsideOpening;
			var hingeX = hingeOnStart ? points.Start : points.End;
			var closedX = hingeOnStart ? points.End : points.Start;
			var depth = isInsideOpening ? points.MaxZ : points.MinZ;
			var width = Math.Abs(points.End - points.Start);

			var hinge = new Vector2(hingeX, depth);
			var openEnd = new Vector2(hingeX, depth + (isInsideOpening ? width : -width));
			var closedEnd = new Vector2(closedX, depth);
			var openingSymbol = new OpeningSymbol(
				new OpeningSymbolLine(hinge, openEnd),
				new OpeningSymbolArc(openEnd, closedEnd, Angle),
				isInsideOpening,
				direction,
				classification);

			openingSymbols.Add(perspective == Telmelia.BIM.ELLELIA.Database.Model.SectionPerspective.Interior ? openingSymbol.CreateMirrored() : openingSymbol);
		}

		return openingSymbols;
	}
}
