/*
 * Turns polygon contours into a flat list of edge segments. Contours are sorted with a
 * perspective-dependent depth comparer, and when SubtractLayers is set each one is clipped with
 * Clipper2 against every contour after it, keeping only its uncovered area. The polygons are then
 * flattened and walked into closed edges, and when RemoveDuplicates is set, edges repeating an
 * earlier edge in either direction are dropped.
 */
using Clipper2Lib;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Exchange.PolygonTools;

public sealed class PolygonLineFactory
{
    /// <summary>
    /// Both switches default to on and are read on each call.
    /// </summary>
    public bool SubtractLayers { get; set; } = true;
    public bool RemoveDuplicates { get; set; } = true;

    public IReadOnlyList<PolygonLine> CreatePolygonLines(IReadOnlyList<PolygonContour> polygonContours, SectionPerspective perspective)
    {
        if (polygonContours == null)
        {
            throw new ArgumentNullException(nameof(polygonContours));
        }

        // Flattening discards per-layer grouping, so a layer split into two pieces just adds two
        // polygons.
        var polygons = CreatePolygonGroups(polygonContours, perspective, SubtractLayers).SelectMany(polygon => polygon).ToList();
        var lines = CreatePolygonLines(polygons);

        if (RemoveDuplicates)
        {
            RemoveDuplicatePolygonLines(lines);
        }

        return lines;
    }

    private List<PolygonLine> CreatePolygonLines(IReadOnlyList<IReadOnlyList<Vector2>> polygons)
    {
        return polygons.SelectMany(CreatePolygonLines).ToList();
    }

    private List<PolygonLine> CreatePolygonLines(IReadOnlyList<Vector2> polygon)
    {
        var lines = new List<PolygonLine>();
        // The modulo closes the ring: points p0,p1,p2 give p0-p1, p1-p2, p2-p0; one point gives a
        // zero-length line, and no points give none.
        for (var i = 0; i < polygon.Count; i++)
        {
            var start = polygon[i];
            var end = polygon[(i + 1) % polygon.Count];
            lines.Add(new PolygonLine(start, end));
        }

        return lines;
    }
        
    private int RemoveDuplicatePolygonLines(List<PolygonLine> polygonLines)
    {
        var duplicateCount = 0;
        // Each line is compared only with earlier lines, so the first copy survives; removing
        // index i leaves lower indices intact for the inner loop. Example: A-B at 0 and B-A at 3
        // match at j=0, so index 3 is removed.
        for (var i = (polygonLines.Count - 1); i >= 0; i--)
        {
            var checkPolygon = polygonLines[i];
            var found = false;

            for (var j = i - 1; j >= 0; j--)
            {
                var otherPolygon = polygonLines[j];

                // Endpoints match in either order with a 1e-7 tolerance, so reversed edges shared
                // by neighbouring polygons count as duplicates.
                var startPointMatch = checkPolygon.Start.AlmostEqual(otherPolygon.Start, 0.0000001f)
                                        || checkPolygon.Start.AlmostEqual(otherPolygon.End, 0.0000001f);

                var endPointMatch = checkPolygon.End.AlmostEqual(otherPolygon.Start, 0.0000001f)
                                       || checkPolygon.End.AlmostEqual(otherPolygon.End, 0.0000001f);

                if (startPointMatch && endPointMatch)
                {
                    found = true;
                    break;
                }
            }

            if (found)
            {
                polygonLines.RemoveAt(i);
                duplicateCount++;
            }
        }

        return duplicateCount;
    }

    private static IReadOnlyList<IReadOnlyList<IReadOnlyList<Vector2>>> CreatePolygonGroups(IReadOnlyList<PolygonContour> polygonContours, SectionPerspective perspective, bool subtractLayers)
    {
        var polygons = new List<IReadOnlyList<IReadOnlyList<Vector2>>>();
        var comparer = new DepthSpanComparer(perspective);
        // OrderBy is stable, so contours the comparer ranks equal keep their input order.
        var orderedContours = polygonContours.OrderBy(polygonContour => polygonContour.DepthSpan, comparer).ToList();

        if (subtractLayers)
        {
            // Vectors the comparer built with 1f treats as equal reuse the first PointD stored for
            // them, so later corners take that earlier coordinate.
            var pointDictionary = new Dictionary<Vector2, PointD>(new VectorEqualityComparer(1f));
            var layeredPolygonPathsList = new List<PathsD>();

            // Create the PathsD instances for each layer
            foreach (var polygon in orderedContours)
            {
                var orderedElementPoints = new List<PointD>();
                foreach (var vector in polygon.Contour)
                {
                    if (!pointDictionary.TryGetValue(vector, out var point))
                    {
                        pointDictionary[vector] = point = ToPointD(vector);
                    }
                    orderedElementPoints.Add(point);
                }

                var polygonPath = new PathD();
                polygonPath.AddRange(orderedElementPoints);

                var polygonPathsD = new PathsD { polygonPath };
                layeredPolygonPathsList.Add(polygonPathsD);
            }

            // Subtract the layers from the opposing layers
            for (var tryLayerIndex = 0; tryLayerIndex < orderedContours.Count; tryLayerIndex++)
            {
                var clipSubject = new PathsD();

                // Copy the subject and clip it outside. PointD are value types, so do not need to be copied too.
                foreach (var layerPathD in layeredPolygonPathsList[tryLayerIndex])
                {
                    var clonedPathD = new PathD();
                    clonedPathD.AddRange(layerPathD);
                    clipSubject.Add(clonedPathD);
                }

                var remainingPolygons = new PathsD();
                // Later layers are still unclipped here because the outer loop rewrites indices in
                // ascending order. With three layers, layer 0 loses the area of 1 and 2, layer 1
                // loses that of 2, and layer 2 stays whole.
                for (var otherLayerOffset = tryLayerIndex + 1; otherLayerOffset < orderedContours.Count; otherLayerOffset++)
                {
                    foreach (var layerPathD in layeredPolygonPathsList[otherLayerOffset])
                    {
                        var clonedPathD = new PathD();
                        clonedPathD.AddRange(layerPathD);
                        remainingPolygons.Add(clonedPathD);
                    }
                }

                // The difference is empty for a fully covered layer and can split into several
                // paths.
                layeredPolygonPathsList[tryLayerIndex] = Clipper.Difference(clipSubject, remainingPolygons, FillRule.NonZero);
            }

            // Casting doubles back to float drops precision beyond single precision.
            var orderedPolygons = layeredPolygonPathsList.Select(pathsD => pathsD.Select(pointD => pointD.Select(ToVector2).ToList()).ToList()).ToList();

            polygons.AddRange(orderedPolygons);
        }
        else
        {
            // Without subtraction each contour becomes its own unclipped one-polygon group, in
            // depth order.
            polygons.AddRange(orderedContours.Select(orderedElement => new List<IReadOnlyList<Vector2>> { orderedElement.Contour }));
        }

        return polygons;

        Vector2 ToVector2(PointD pointD) => new Vector2((float)pointD.x, (float)pointD.y);
        PointD ToPointD(Vector2 vector) => new PointD(vector.X, vector.Y);
    }
}
