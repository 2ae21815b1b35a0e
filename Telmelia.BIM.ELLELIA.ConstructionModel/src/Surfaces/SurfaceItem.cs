/*
 * Immutable description of one edge: start and end locations, a unit normal and a generic payload.
 * ToString prints the normal and both absolute points with at most two decimals.
 */
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces
{
    public sealed class SurfaceItem<T>(
        LocationSnapshot start,
        LocationSnapshot end,
        Vector2 normalToCenter,
        T parameter)
    {
        /// <summary>
        /// The normal is normalized once here, so consumers always read a unit vector; a zero input
        /// yields NaN components.
        /// </summary>
        public Vector2 NormalToCenter { get; } = Vector2.Normalize(normalToCenter);

        public LocationSnapshot Start { get; } = start;

        public LocationSnapshot End { get; } = end;

        public T Parameter { get; } = parameter;

        public override string ToString()
        {
            return $"{nameof(NormalToCenter)}{VectorToString(NormalToCenter)} {nameof(Start.Absolute)}{VectorToString(Start.Absolute)} {nameof(End.Absolute)}{VectorToString(End.Absolute)}";
        }

        private string VectorToString(Vector2 vector2)
        {
            return $"({vector2.X:0.##}/{vector2.Y:0.##})";
        }
    }
}
