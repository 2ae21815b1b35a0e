/*
 * Casts an element's payload to a requested class type. A missing payload returns null when that
 * is allowed, and any other mismatch throws.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public static class ReadOnlyGridElementExtensions
{
	public static T TypifyPayload<T>(this IReadOnlyGridElement gridElement, bool nullable = true)
		where T : class, IGridPayload
	{
		if (gridElement is null)
		{
			throw new ArgumentNullException(nameof(gridElement));
		}

		if (gridElement.Payload is T typedPayload)
		{
			return typedPayload;
		}

		// When nullable is false, a null payload falls through to the InvalidCastException below,
		// not to an ArgumentNullException.
		if (gridElement.Payload is null && nullable)
		{
			return null;
		}

		throw new InvalidCastException(FormattableString.Invariant($"Expected {nameof(gridElement.Payload)} of type {typeof(T).Name}."));
	}
}
