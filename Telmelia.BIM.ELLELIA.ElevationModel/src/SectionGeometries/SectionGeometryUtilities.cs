/*
 * Static helpers that build closed coloured polygons from vertex arrays, compose text keys that
 * identify a section geometry, and map profile usage types to drawing colours. The rectangle
 * overloads feed CreatePolygon, which collects the lazily yielded edges of CreatePolygonLines into
 * a Polygon. The key builder writes each named value as "name value" and joins the pairs with " |
 * ". It throws for any value type it cannot format.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries
{
    public static class SectionGeometryUtilities
    {
        public static Polygon CreateRectanglePolygon(Color color, Vector2 min, Vector2 max)
        {
            return CreateRectanglePolygon(color, min.X, min.Y, max.X, max.Y);
        }

        /// <summary>
        /// Corners run min-min, min-max, max-max, max-min. For example, (0,0) to (2,1) gives (0,0),
        /// (0,1), (2,1), (2,0), and CreatePolygonLines closes the shape back to (0,0).
        /// </summary>
        public static Polygon CreateRectanglePolygon(Color color, float minX, float minY, float maxX, float maxY)
        {
            return CreatePolygon(
                color,
                new(minX, minY),
                new(minX, maxY),
                new(maxX, maxY),
                new(maxX, minY));
        }

        public static Polygon CreatePolygon(Color color, params Vector2[] vertices)
        {
            // These checks repeat those in CreatePolygonLines because that method is an iterator,
            // whose own checks run only once enumeration starts; here they fail at the call.
            if (vertices is null)
            {
                throw new ArgumentNullException(nameof(vertices));
            }

            if (vertices.Length < 2)
            {
                throw new ArgumentException("Collection need at least 2 vertices", nameof(vertices));
            }

            return new Polygon(CreatePolygonLines(color, vertices).ToList());
        }

        public static IEnumerable<PolygonLine> CreatePolygonLines(Color color, params Vector2[] vertices)
        {
            // In an iterator these throws happen on the first MoveNext, not when the method is
            // called.
            if (vertices is null)
            {
                throw new ArgumentNullException(nameof(vertices));
            }

            if (vertices.Length < 2)
            {
                throw new ArgumentException("Collection need at least 2 vertices", nameof(vertices));
            }

            // Each vertex starts one edge, and the modulo wraps the last edge to the first vertex.
            // Three vertices give v0-v1, v1-v2, v2-v0; two vertices give a pair of opposite edges.
            for (int i = 0; i < vertices.Length; ++i)
            {
                Vector2 start = vertices[i % vertices.Length];
                Vector2 end = vertices[(i + 1) % vertices.Length];
                yield return new PolygonLine(start, end, color);
            }
        }

        public static string GenerateGeometryKey(Section section, bool mirrored, ProfileUsageType profileUsageType, int sectionSide, SectionPerspective? sectionPerspective)
        {
            if (section is null)
            {
                throw new ArgumentNullException(nameof(section));
            }

            // Yields, for example, "Section <id> | Mirrored True | ProfileUsageType WALL_POST |
            // SectionSide 1 | SectionPerspective null" when no perspective is given. section.Id
            // must format as a string, int, enum or bool, or the key builder throws.
            return GenerateGeometryKey(
                new List<(string key, object value)>
                {
                    ("Section", section.Id),
                    ("Mirrored", mirrored),
                    ("ProfileUsageType", profileUsageType),
                    ("SectionSide", sectionSide),
                    ("SectionPerspective", sectionPerspective),
                });
        }

        public static string GenerateGeometryKey(IReadOnlyCollection<(string key, object value)> geometryKeyInformations)
        {
            if (geometryKeyInformations is null)
            {
                throw new ArgumentNullException(nameof(geometryKeyInformations));
            }

            return string.Join(" | ", geometryKeyInformations.Select(geometryKeyInformation =>
            {
                string keyPart = geometryKeyInformation.key;
                string valuePart = GenerateGeometryValue(geometryKeyInformation.value);
                return $"{keyPart} {valuePart}";
            }));
        }

        private static string GenerateGeometryValue(object value)
        {
            // Booleans print as True or False. Floats, longs and all other unlisted types throw
            // ArgumentOutOfRangeException. Enum.GetName returns null for an undefined numeric enum
            // value, which the interpolation then renders as an empty text.
            return value switch
            {
                string stringValue => stringValue,
                Enum enumValue => Enum.GetName(enumValue.GetType(), enumValue),
                int intValue => intValue.ToString(),
                bool boolValue => boolValue.ToString(),
                null => "null",
                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null),
            };
        }

        /// <summary>
        /// Usage types not listed fall back to black.
        /// </summary>
        public static Color ProfileUsageTypeToColor(ProfileUsageType profileUsageType)
        {
            return profileUsageType switch
            {
                ProfileUsageType.BOTTOM_PLATE => Color.Red,
                ProfileUsageType.WALL_POST => Color.Green,
                ProfileUsageType.CEILING_PLATE => Color.Blue,
                ProfileUsageType.HEADER => Color.SandyBrown,
                _ => Color.Black
            };
        }
    }
}
