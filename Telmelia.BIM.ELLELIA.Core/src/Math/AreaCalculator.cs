/*
 * Computes the area enclosed by a polygon with the shoelace formula. Determinant gives the cross
 * product of two consecutive vertices, and Calculate sums these products around the closed path
 * and halves the absolute total, so clockwise and counterclockwise vertex orders give the same
 * area.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Core.Math
{
    /// <summary>
    /// https://de.wikibooks.org/wiki/Algorithmensammlung:_Geometrie:_Fl%C3%A4cheninhalt_eines_Polygons
    /// </summary>
    public static class AreaCalculator
    {
        public static float Calculate(IReadOnlyList<Vector2> vertices)
        {
            _ = vertices ?? throw new ArgumentNullException(nameof(vertices));
            // Fewer than three vertices cannot enclose an area, so such input is rejected instead
            // of returning zero.
            if (vertices.Count < 3) throw new ArgumentException($"{nameof(vertices)} has two or less elements.");

            // closing polygon path
            var total = Determinant(vertices[vertices.Count - 1], vertices[0]);

            for (var i = 1; i < vertices.Count; i++)
            {
                total += Determinant(vertices[i - 1], vertices[i]);
            }

            // Example for the unit square (0,0),(1,0),(1,1),(0,1): the closing term is 0 and the
            // loop adds 0, 1 and 1, giving a total of 2 and an area of 1. Abs turns the negative
            // total of a clockwise order into the same area.
            return System.Math.Abs(total / 2.0f);
        }

        private static float Determinant(Vector2 v1, Vector2 v2)
        {
            return v1.X * v2.Y - v2.X * v1.Y;
        }
    }
}
