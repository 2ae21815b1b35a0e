using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public sealed class ConstructionElementFinder
    {
        private readonly Construction _construction;
        private readonly FieldAbsolutes _fieldAbsolutes;

        public ConstructionElementFinder(Construction construction, FieldAbsolutes fieldAbsolutes)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _fieldAbsolutes = fieldAbsolutes ?? throw new ArgumentNullException(nameof(fieldAbsolutes));
        }

        /// <summary>
        /// Gets all edges intersected by the line section given by <paramref name="lineStart"/> and <paramref name="lineEnd"/>.
        /// </summary>
        /// <param name="lineStart">Coordinates of the line section start</param>
        /// <param name="lineEnd">Coordinates of the line section end</param>
        /// <returns>List of intersected edges ordered from the start to the end of the line section</returns>
        public List<Edge> GetEdgesByCut(Vector2 lineStart, Vector2 lineEnd)
        {
            var index = new List<(float, Edge)>();
            Vector2 edgeStart, edgeEnd, intersection;
            float progress, edgeProgress;

            foreach (var edge in _construction.RootGrid.Elements.OfType<Edge>())
            {
                edgeStart = _fieldAbsolutes[edge.StartNode];
                edgeEnd = _fieldAbsolutes[edge.EndNode];
                if (LineUtils.TryGetIntersectionVector(lineStart, lineEnd, edgeStart, edgeEnd, out intersection) &&
                    LineUtils.IsPointOnLine(intersection, edgeStart, edgeEnd, out edgeProgress) &&
                    LineUtils.IsPointOnLine(intersection, lineStart, lineEnd, out progress))
                {
                    index.Add((progress, edge));
                }
            }

            return index.OrderBy(item => item.Item1).Select(item => item.Item2).ToList();
        }
    }
}
