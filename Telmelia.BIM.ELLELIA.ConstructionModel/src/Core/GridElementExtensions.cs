namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Provides extensions for grid elements.
/// </summary>
public static class GridElementExtensions
{
    /// <summary>
    /// Gets the typed payload or <see langword="null"/>.
    /// </summary>
    /// <param name="gridElement">The element to get the payload from.</param>
    /// <typeparam name="T">The type of payload to get.</typeparam>
    /// <returns>The typed version of the payload or <see langword="null"/>.</returns>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="gridElement"/> is <see langword="null"/>.</exception>
    public static T? GetPayload<T>(this IReadableGridElement gridElement) where T : class?, IGridPayload
    {
        if (gridElement == null)
        {
            throw new ArgumentNullException(nameof(gridElement));
        }
        
        // This is a direct cast, so a payload of another type throws InvalidCastException instead
        // of returning null.
        return (T?) gridElement.GetPayload();
    }

    /// <summary>
    /// Updates the safe payload.
    /// </summary>
    /// <param name="gridElement">The element for which to <paramref name="updateFunc"/> the payload.</param>
    /// <param name="updateFunc">The function to update the payload.</param>
    /// <typeparam name="T">The type of payload to update.</typeparam>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="gridElement"/> or <paramref name="updateFunc"/> is <see langword="null"/>.</exception>
    public static void UpdatePayload<T>(this IWritableGridElement gridElement, Func<T, T> updateFunc) where T : class?, IGridPayload
    {
        if (gridElement == null)
        {
            throw new ArgumentNullException(nameof(gridElement));
        }

        if (updateFunc == null)
        {
            throw new ArgumentNullException(nameof(updateFunc));
        }
        
        // The null-forgiving operator only silences the compiler. When there is no payload,
        // updateFunc receives null and must handle it.
        gridElement.SetPayload(updateFunc(gridElement.GetPayload<T>()!));
    }
}
