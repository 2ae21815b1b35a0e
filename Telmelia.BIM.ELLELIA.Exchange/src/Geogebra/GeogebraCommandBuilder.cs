/*
 * Turns a list of edges into one GeoGebra Execute command that draws each edge as a named vector.
 * The start and end points are looked up in the absolute node positions, and each command is
 * wrapped in quotes. Each name is built from the edge's index and, depending on the four Show
 * flags, the section id and single-letter section markers.
 */
using JetBrains.Annotations;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Exchange.Geogebra
{
    public sealed class GeogebraCommandBuilder
    {
        /// <summary>
        /// The four Show flags only affect the subscript of each vector name, and all of them
        /// default to true.
        /// </summary>
        public bool ShowIsInstanceMirrored { get; set; } = true;

        public bool ShowIsSymmetrical { get; set; } = true;

        public bool ShowIsBottomProfile { get; set; } = true;

        public bool ShowSectionId { get; set; } = true;

        [NotNull]
        public string CreateCommand([NotNull] FieldAbsolutes constructionAbsolutes, [NotNull, ItemNotNull] IReadOnlyList<Edge> edges )
        {
            if (constructionAbsolutes == null)
            {
                throw new ArgumentNullException(nameof(constructionAbsolutes));
            }
            if (edges == null)
            {
                throw new ArgumentNullException(nameof(edges));
            }

            // An empty list throws instead of returning Execute({}).
            if (edges.Count == 0)
            {
                throw new Exception("Collection is empty");
            }

            string allEdges = string.Empty;

            for (int i = 0; i < edges.Count; i++)
            {
                var edge = edges[i];
                var edgeStart = constructionAbsolutes[edge.StartNode];
                var edgeEnd = constructionAbsolutes[edge.EndNode];
                // Example: edge 0 with section id 7 that is symmetrical and mirrored, with a zero
                // bottom profile, gives V0_{7(SM)}.
                var edgeName = "V" + i + "_{";

                if (ShowSectionId)
                    edgeName += edge.GetSection().Section.Id.ToString();

                edgeName += "(";

                if (ShowIsSymmetrical)
                    edgeName += edge.GetSection().Section.Symmetrical ? "S" : string.Empty;

                if (ShowIsInstanceMirrored)
                    edgeName += edge.GetSection().IsInstanceMirrored ? "M" : string.Empty;

                if (ShowIsBottomProfile)
                    edgeName += edge.GetSection().Section.BottomProfile != 0 ? "B" : string.Empty;

                edgeName += ")";

                // When no marker letter was added, the empty brackets are dropped, so that edge
                // would be named V0_{7}.
                if (edgeName.Contains("()"))
                    edgeName = edgeName.Replace("()", string.Empty);

                edgeName += "}";

                if (i > 0)
                    allEdges += ",";

                // Each vector command becomes a quoted string item in the list passed to Execute.
                allEdges += "\"" + ConvertToVector(edgeStart, edgeEnd, edgeName) + "\"";
            }

            return "Execute({" + allEdges + "})";
        }

        [NotNull]
        private static string ConvertToVector(Vector2 startVector, Vector2 vector, string name = "")
        {
            var command = "Vector[" + ToGeogebraVector(startVector) + "," + ToGeogebraVector(vector) +
                          "]";

            if (!string.IsNullOrEmpty(name))
                return AddName(command, name);

            return command;
        }

        [NotNull]
        private static string AddName([NotNull] string command, [CanBeNull] string name)
        {
            // Spaces are stripped from the name before it is prefixed as "name=".
            var vectorName = name.Replace(" ", string.Empty);
            return command.Insert(0, vectorName + "=");
        }

        [NotNull]
        private static string ToGeogebraVector(Vector2 vector)
        {
            // The invariant culture keeps '.' as the decimal separator, so commas only separate
            // coordinates.
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", vector.X, vector.Y);
        }
    }
}
