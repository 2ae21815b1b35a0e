/*
 * Read-only grid contract: a grid is itself an element and exposes its elements, membership checks
 * and lookup by node points.
 */
using Telmelia.BIM.Shared.DataModel;

using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public interface IReadOnlyGrid : IReadOnlyGridElement
{
	IReadOnlyCollection<IReadOnlyGridElement> Elements { get; }

	bool ContainsElement(IReadOnlyGridElement element);

	IEnumerable<IReadOnlyGridElement> GetElements(params Point[] nodes);
}
