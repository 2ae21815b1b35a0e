/*
 * Assembles cross-section drawings into one list of transformed blocks. Each drawing added is
 * stacked vertically so that its entry glass points continue where the previous drawing's exit
 * glass points ended. The glass points returned by AddBlocks can be passed to AddGlassLines to
 * join matching points, and Clear restarts the stack.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;

public sealed class GlassPointBuilder
{
	private readonly List<Block> _blocks = new List<Block>();

	/// <summary>
	/// Running vertical offset shared by successive AddBlocks calls. After each call it holds the
	/// transformed Y of that drawing's lowest exit glass point.
	/// </summary>
	private float _lastPosition;

	public IReadOnlyList<Block> Blocks => _blocks;

	public void Clear()
	{
		_blocks.Clear();
		_lastPosition = 0f;
	}

	public void AddGlassLines(IReadOnlyList<GlassPoint> glassSide1, bool mirrorGlassSide1, IReadOnlyList<GlassPoint> glassSide2, bool mirrorGlassSide2)
	{
		if (glassSide1 == null)
		{
			throw new ArgumentNullException("glassSide1");
		}
		if (glassSide2 == null)
		{
			throw new ArgumentNullException("glassSide2");
		}
		// Side 2 of the first list is joined to side 1 of the second, and each mirror flag swaps
		// the side looked for in its list.
		int expectedSide1 = (mirrorGlassSide1 ? 1 : 2);
		int expectedSide2 = (mirrorGlassSide2 ? 2 : 1);
		List<BlockElement> lines = new List<BlockElement>();
		foreach (GlassPoint side1Point in glassSide1)
		{
			// Every pairing is tested, so a number matching several points on both sides yields
			// one line per pair.
			foreach (GlassPoint side2Point in glassSide2)
			{
				if (side1Point.GlassPointNr == side2Point.GlassPointNr && side1Point.GlassPointSide == expectedSide1 && side2Point.GlassPointSide == expectedSide2)
				{
					lines.Add(new PolygonLine(side1Point.Point, side2Point.Point, Color.Black));
				}
			}
		}
		_blocks.Add(new Block(Block.UnknownId, string.Empty, string.Empty, lines));
	}

	public IReadOnlyList<GlassPoint> AddBlocks(IReadOnlyList<Block> sectionDrawing, bool completeGlazing, bool mirrored, float position)
	{
		if (sectionDrawing == null)
		{
			throw new ArgumentNullException("sectionDrawing");
		}
		if (sectionDrawing.Count == 0)
		{
			throw new ArgumentException("sectionDrawing is empty");
		}
		IReadOnlyList<GlassPoint> entryGlassPoints = GetGlassPoints(sectionDrawing, mirrored ? 2 : 1);
		IReadOnlyList<GlassPoint> exitGlassPoints = GetGlassPoints(sectionDrawing, mirrored ? 1 : 2);
		// Shifts the offset so the lowest entry point lands on the previous offset. For example,
		// with offset 0, entry minimum 10 and exit minimum 50, the translation is -10 and the
		// offset afterwards is 40.
		_lastPosition -= ((entryGlassPoints.Count != 0) ? entryGlassPoints.Min((GlassPoint glassPoint) => glassPoint.Point.Y) : 0f);
		// X is negated before the translation when mirrored, so position is applied to the already
		// mirrored drawing.
		Matrix3x2 transformMatrix = Matrix3x2.CreateScale(mirrored ? (-1) : 1, 1f) * Matrix3x2.CreateTranslation(position, _lastPosition);
		float exitMinimum = ((exitGlassPoints.Count != 0) ? exitGlassPoints.Min((GlassPoint glassPoint) => glassPoint.Point.Y) : 0f);
		List<GlassPoint> transformedGlassPoints = new List<GlassPoint>();
		foreach (Block block in sectionDrawing)
		{
			// Glass separators are dropped only when completeGlazing is set.
			List<BlockElement> transformedElements = (from polygonElement in block.Elements.Where((BlockElement polygonElement) => !(polygonElement is GlassSeparator && completeGlazing))
				select polygonElement.CloneTransformed(transformMatrix)).ToList();
			transformedGlassPoints.AddRange(transformedElements.OfType<GlassPoint>());
			_blocks.Add(new Block(block.Id, block.Name, block.Description, transformedElements));
		}
		_lastPosition += exitMinimum;
		return transformedGlassPoints;
	}

	/// <summary>
	/// Collects the glass points of the given side from all blocks, in block and element order.
	/// </summary>
	private static IReadOnlyList<GlassPoint> GetGlassPoints(IReadOnlyList<Block> sectionDrawing, int side)
	{
		return (from glassPoint in (from x in sectionDrawing.SelectMany((Block block) => block.Elements)
				where x is GlassPoint
				select x).Cast<GlassPoint>()
			where glassPoint.GlassPointSide == side
			select glassPoint).ToList();
	}
}
