/*
 * Classifies the segment between two grid points, or between an edge's start and end nodes, as
 * vertical, horizontal or neither, and rejects two identical points with an ArgumentException.
 */
using System;
using System.Drawing;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public static class AlignmentUtils
    {
        public static Alignment GetAlignment(this Edge edge)
        {
            if (edge == null)
                throw new ArgumentNullException(nameof(edge));
            return GetAlignment(edge.StartNode, edge.EndNode);
        }

        public static Alignment GetAlignment(this Point pointA, Point pointB)
        {
            if (pointA == pointB)
                throw new ArgumentException("Unable to get alignment from equal points.");
            // For example, (2,1) to (2,5) shares X and gives Vertical, while (0,0) to (3,4)
            // differs in both coordinates and falls through to None.
            if (pointA.X == pointB.X && pointA.Y != pointB.Y)
                return Alignment.Vertical;
            if (pointA.X != pointB.X && pointA.Y == pointB.Y)
                return Alignment.Horizontal;
            return Alignment.None;
        }
    }
}
