/*
 * Arc of a swing symbol between two points with its angle; ToString prints all three.
 */
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils;

public readonly record struct OpeningSymbolArc(
	Vector2 StartPoint, 
	Vector2 EndPoint, 
	float Angle)
{
	public override string ToString()
	{
		return $"StartPoint:{StartPoint} | EndPoint:{EndPoint} | Angle:{Angle}";
	}
}
