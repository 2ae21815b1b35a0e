/*
 * Removes the parts of a 2D polygon that lie beyond given planes, using Clipper2 difference
 * operations in double precision. For each plane, CreateClipPolygon builds a rectangle that starts
 * on the plane and reaches past every polygon vertex on the plane's normal side. CutPolygon then
 * subtracts these rectangles one after another from the running result. ClipPolygonOffset, which
 * defaults to 10, is the margin the rectangle adds beyond the polygon both along the plane and
 * along the normal. It is the only state and is shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Clipper2Lib;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class PolygonCutter
{
    public PolygonCutter()
    {
        // Without a margin, the rectangle's edges would lie exactly on the extreme vertices, and
        // slivers could survive the difference.
        SetClipPolygonOffset(10);
    }

    public int ClipPolygonOffset { get; private set; }

    /// <summary>
    /// Zero is accepted and removes the margin entirely; negative values throw.
    /// </summary>
    public void SetClipPolygonOffset(int clipPolygonOffset)
    {
        if (clipPolygonOffset < 0)
            throw new ArgumentOutOfRangeException(nameof(clipPolygonOffset));

        ClipPolygonOffset = clipPolygonOffset;
    }

    private static PointD ToPointD(Vector2 vector) => new PointD(vector.X, vector.Y);
    private static Vector2 ToVector(PointD pointD) => new Vector2((float)pointD.x, (float)pointD.y);


    public IReadOnlyList<Vector2> CutPolygon(IReadOnlyList<Vector2> polygon, IReadOnlyList<Plane> cutPlanes)
    {
        if (polygon == null)
            throw new ArgumentNullException(nameof(polygon));

        if (cutPlanes == null)
            throw new ArgumentNullException(nameof(cutPlanes));

        // Even with nothing to cut, a new list is returned rather than the caller's instance.
        if (cutPlanes.Count == 0)
            return polygon.ToList();

        List<IReadOnlyList<Vector2>> cutPolygons = new List<IReadOnlyList<Vector2>>();

        for (int index = 0; index < cutPlanes.Count; index++)
        {
            Plane cutPlane = cutPlanes[index];
            // Every clip rectangle is built from the uncut input polygon, not from the result of
            // earlier cuts.
            IReadOnlyList<Vector2> cutPolygon = CreateClipPolygon(polygon, cutPlane);
            if (cutPolygon.Count == 0)
                throw new Exception($"{cutPolygon} with index {index} cannot be an empty collection.");

            cutPolygons.Add(cutPolygon);
        }

        return CutPolygon(polygon, cutPolygons);
    }

    public IReadOnlyList<Vector2> CutPolygon(IReadOnlyList<Vector2> polygon, IReadOnlyList<IReadOnlyList<Vector2>> cutPolygons)
    {
        if (polygon == null)
            throw new ArgumentNullException(nameof(polygon));

        if (cutPolygons == null)
            throw new ArgumentNullException(nameof(cutPolygons));

        if (cutPolygons.Count == 0)
            return polygon.ToList();

        List<PointD> currentPolygon = polygon.Select(ToPointD).ToList();
        for (int index = 0; index < cutPolygons.Count; index++)
        {
            IReadOnlyList<Vector2> cutPolygon = cutPolygons[index];
            if (cutPolygon.Count == 0)
                throw new Exception($"{cutPolygon} with index {index} cannot be an empty collection.");

            PathsD subject = new PathsD();
            subject.Add(new PathD(currentPolygon));

            PathD clip = new PathD(cutPolygon.Select(ToPointD).ToList());
            PathsD clips = new PathsD();
            clips.Add(clip);

            // Each pass subtracts one rectangle from the current result, so the result depends on
            // the cuts made by earlier passes.
            PathsD solution = Clipper.Difference(subject, clips, FillRule.NonZero);

            // A cut that splits the polygon into several pieces, or removes it completely, throws
            // instead of choosing a piece.
            if (solution.Count != 1)
                throw new Exception($"Unable to determine polygon through {solution.Count} results.");

            currentPolygon = solution[0];
        }

        // The points go from float to double for Clipper and back to float, so output coordinates
        // are single precision again.
        return currentPolygon.Select(ToVector).ToList();
    }

    /// <summary>
    /// Extrudes a border from the cut plane onto the polygon, cutting off the polygon from the cut plane.
    /// </summary>
    public IReadOnlyList<Vector2> CreateClipPolygon(IReadOnlyList<Vector2> polygon, Plane cutPlane)
    {
        if (polygon == null)
            throw new ArgumentNullException(nameof(polygon));

        if (polygon.Count == 0)
            throw new ArgumentException($"{polygon} cannot be an empty collection.", nameof(polygon));

        List<(float ClipPlaneDistance, Vector3 Point)> aClipPlaneDistanceSortedElements = new List<(float ClipPlaneDistance, Vector3 Point)>();
        List<(float PointDistance, Vector3 Point)> aPointDistanceSortedElements = new List<(float PointDistance, Vector3 Point)>();

        // The plane's reference point is taken as Normal scaled by D, and all distances below are
        // measured from it.
        Vector3 planeOrigin = cutPlane.Normal * cutPlane.D;

        foreach (Vector2 point in polygon)
        {
            Vector3 currentPoint = new Vector3(point, 0);
            // This is the signed distance of the vertex along the normal, which is positive on the
            // side the normal points to.
            float distance = Vector3.Dot(currentPoint - planeOrigin, cutPlane.Normal);
            aClipPlaneDistanceSortedElements.Add((distance, currentPoint));

            // The shadow is the vertex projected onto the plane along the normal.
            Vector3 shadowPoint = currentPoint - (cutPlane.Normal * distance);

            // The shadow's position along the plane trace is its distance from the reference
            // point, with a sign taken from GetPointLocation. This places the shadows on a common
            // line so they can be sorted.
            int shadowDirection = GetPointLocation(cutPlane.Normal, planeOrigin, shadowPoint) > 0 ? -1 : 1;
            float shadowDistance = (shadowPoint - planeOrigin).Length() * shadowDirection;
            aPointDistanceSortedElements.Add((shadowDistance, shadowPoint));
        }

        aClipPlaneDistanceSortedElements.Sort((a, b) => a.ClipPlaneDistance.CompareTo(b.ClipPlaneDistance));
        var max = aClipPlaneDistanceSortedElements[^1];

        aPointDistanceSortedElements.Sort((a, b) => a.PointDistance.CompareTo(b.PointDistance));
        var minShadow = aPointDistanceSortedElements[0];
        var maxShadow = aPointDistanceSortedElements[^1];

        // Example: for the square (0,0),(100,0),(100,100),(0,100), normal (1,0,0) and D 60, the
        // largest distance is 40 and the extreme shadows are (60,100) and (60,0). The result is
        // the rectangle (60,110),(110,110),(110,-10),(60,-10), which removes x 60 to 100.
        var directionVector = Vector3.Normalize(maxShadow.Point - minShadow.Point);
        var midOne = minShadow.Point - (directionVector * ClipPolygonOffset);
        var midTwo = maxShadow.Point + (directionVector * ClipPolygonOffset);
        // The rectangle reaches from the plane to the farthest vertex plus the margin. Vertices
        // only on the negative side still give a rectangle beyond the plane.
        var zOffset = (max.ClipPlaneDistance + ClipPolygonOffset) * cutPlane.Normal;

        return new []
        {
            midOne, midOne + zOffset,
            midTwo + zOffset, midTwo,
        }.Select(element => new Vector2(element.X, element.Y)).ToList();
    }

    /// <summary>
    /// Returns a value greater than 0 if the points lies left of the line defined by the given start and end,
    /// returns 0 if the point lies exactly on the line and returns a value less than 0 if the point lies right side of the line.
    /// </summary>
    private static float GetPointLocation(Vector3 lineStart, Vector3 lineEnd, Vector3 pointToCheck)
    {
        // This is the 2D cross product; Z is ignored.
        return ((lineEnd.X - lineStart.X) * (pointToCheck.Y - lineStart.Y))
               - ((lineEnd.Y - lineStart.Y) * (pointToCheck.X - lineStart.X));
    }
}
