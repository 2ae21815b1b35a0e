/*
 * Read-only grid element with identity, equality and observable notifications, carrying a payload
 * and its node points.
 */
using Telmelia.BIM.Shared.DataModel;

using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public interface IReadOnlyGridElement : IUniqueIdentifiable, IEquatable<IReadOnlyGridElement>, IObservable<GridArgument>
{
	IGridPayload Payload { get; }

	IEnumerable<Point> GetNodes();
}
