/*
 * A swing symbol: a leaf line, an arc, and the sash's inside flag, opening direction and
 * classification. CreateMirrored flips only the geometry and keeps every other field. GetBounds
 * spans the four endpoints only, not the curve between the arc's ends.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils;

public readonly record struct OpeningSymbol(
	OpeningSymbolLine Line, 
	OpeningSymbolArc Arc, 
	bool IsInsideOpening,
	SashOpeningDirection OpeningDirection,
	SashClassification SashClassification)
{
	public OpeningSymbol CreateMirrored()
	{
		// Each point (x, y) becomes (-x, -y), for example (3, 2) turns into (-3, -2).
		var mirrorVector = new Vector2(-1, -1);

		var lineMirrored = new OpeningSymbolLine(
			Line.StartPoint * mirrorVector,
			Line.EndPoint * mirrorVector);

		var arcMirrored = new OpeningSymbolArc(
			Arc.StartPoint * mirrorVector,
			Arc.EndPoint * mirrorVector,
			Arc.Angle);

		return this with { Line = lineMirrored, Arc = arcMirrored };
	}

	public Rectangle2 GetBounds()
	{
		return Rectangle2.Create(new[]
		{
			Line.StartPoint, 
			Line.EndPoint, 
			Arc.StartPoint, 
			Arc.EndPoint
		});
	}
}
