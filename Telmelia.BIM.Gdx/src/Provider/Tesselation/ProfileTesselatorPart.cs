using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Provider.Geometry;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Provider.Tesselation
{
    /// <summary>
    /// Tesselates only profiles with straight axis (no arcs)
    /// </summary>
    public sealed class ProfileTesselatorPart : ITesselatorPart, IProfileTesselator
    {
        /// <summary>
        /// The default value for <see cref="MiterCutThreshold"/>
        /// </summary>
        public const double DefaultMiterCutThreshold = 0.5;

        private double _miterCutThreshold = DefaultMiterCutThreshold;
        private readonly SectionTessellator _sectionTessellator = new SectionTessellator();
        /// <summary>
        /// Shared builder, reset before each use; tessellating from several threads at once on one
        /// instance would mix geometry.
        /// </summary>
        private readonly GeometryBuilder _geometryBuilder = new GeometryBuilder();

        // caching for performance reasons when having to check support and tesselate the same
        // payload directly after.
        private readonly ThreadLocal<CheckedPayload> _cachedCheckPayloadResult = new ThreadLocal<CheckedPayload>();

        /// <summary>
        /// The maximum section of two connected profiles that may not be cut
        /// instead of mitered. This is the maximum area of the polygon defined by the 
        /// profiles sections inner edge and the profiles axes before and after they have been 
        /// translated to intersect at this edge.
        /// </summary>
        public double MiterCutThreshold
        {
            // Zero or above; no other member shown here reads it.
            get { return _miterCutThreshold; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(MiterCutThreshold), value, "Cannot be negative.");
                }

                _miterCutThreshold = value;
            }
        }

        /// <inheritdoc />
        public bool Supports(NodePayload data, LogiKalSimplificationLevel lod)
        {
            // Without explicit settings, cuts from machinings are taken into account.
            return Supports(data, lod, ProfileTesselationSettings.CreateConsiderMachiningsSettings());
        }

        /// <inheritdoc />
        public bool Supports(NodePayload data, LogiKalSimplificationLevel lod, ProfileTesselationSettings profileTesselationSettings)
        {
            return CheckPayloadCached(data, lod, profileTesselationSettings).IsSupported;
        }

        /// <inheritdoc />
        public PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel level)
            => Tesselate(data, level, ProfileTesselationSettings.CreateConsiderMachiningsSettings());

        /// <inheritdoc />
        public PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel level, ProfileTesselationSettings profileTesselationSettings)
        {
            // The cache holds the support check so a Supports call followed by Tesselate on the
            // same payload checks only once.
            var checkedPayload = CheckPayloadCached(data, level, profileTesselationSettings);

            if (!checkedPayload.IsSupported)
            {
                throw new ArgumentException("Payload is not supported.", nameof(data));
            }

            // Each cap maps section coordinates onto the cut face: Y and Z steps of the cap
            // rectangle scaled to unit length, with the cap centre as origin.
            var capTransforms = checkedPayload.Caps
                .Select<Point3D[], Matrix3D>(cap =>
                {
                    // Dividing by the Y change keeps the axis sized so one section unit moves one
                    // unit in Y while X follows the cut slope.
                    var yAxis = (cap[1] - cap[0]) / (cap[1].Y - cap[0].Y);
                    var zAxis = (cap[3] - cap[0]) / (cap[3].Z - cap[0].Z);

                    return new Matrix3D(
                        yAxis.X, zAxis.X, 0,
                        yAxis.Y, zAxis.Y, 0,
                        yAxis.Z, zAxis.Z, 0)
                    {
                        Translation = cap[4].AsPositionVector()
                    };
                })
                .ToArray();

            var parts = new List<PayloadTessellationPart>();

            foreach (var kvPair in checkedPayload.Section.Polygons.Select((polygon, index) => new KeyValuePair<int, Polygon>(index, polygon)))
            {
                TessellatePolygon(level, kvPair.Key, kvPair.Value, capTransforms, parts);
            }

            return new PayloadTessellation(parts);
        }

        private void TessellatePolygon(
            LogiKalSimplificationLevel lod, 
            int polygonKey, 
            Polygon polygon, 
            Matrix3D[] capTransforms, 
            ICollection<PayloadTessellationPart> parts)
        {
            // The cap is built fresh for every polygon, since the builder carries no state between
            // them.
            _geometryBuilder.Reset();
            _sectionTessellator.AppendPolygonTessellation(polygon, _geometryBuilder);
            var cap = _geometryBuilder.Build();

            _geometryBuilder.Reset();
            AppendBaseExtrusion(cap, capTransforms, _geometryBuilder);
            var extrusion = _geometryBuilder.Build();

            var tag = new IntModelPartTag<Polygon>(polygonKey, lod);
            parts.Add(new PayloadTessellationPart(extrusion, tag));
        }

        /// <summary>
        /// Expects vertices for each cap transform laid out in blocks of capVertexCount; the face
        /// and side indices assume exactly two caps.
        /// </summary>
        private void AppendBaseExtrusion(GeometryLookup cap, Matrix3D[] capTransforms, GeometryBuilder extrusion)
        {
            var capVertexCount = cap.Vertices.Length;
            var capLineCount = cap.Lines.Length;

            // add transformed vertices to extrusion builder
            foreach (var capTransform in capTransforms)
            {
                for (var i = 0; i < capVertexCount; ++i)
                {
                    var capPoint = capTransform * cap.Vertices[i];
                    // U follows the position along the axis; V is kept from the section.
                    var capUv = new Uv((float)capPoint.X, cap.Uvs[i].V);
                    extrusion.Vertices.Add(capPoint);
                    extrusion.Uvs.Add(capUv);
                }
            }

            // add cap triangles to extrusion builder
            foreach (var t in cap.Triangles)
            {
                var t0A = t.A;
                var t0B = t.B;
                var t0C = t.C;
                var t1A = t0A + capVertexCount;
                var t1B = t0B + capVertexCount;
                var t1C = t0C + capVertexCount;

                // The first cap is wound opposite to the second so both faces point outward.
                extrusion.Triangles.Add(new TriangleLookup(t0C, t0B, t0A));
                extrusion.Triangles.Add(new TriangleLookup(t1A, t1B, t1C));
            }

            // add extruded lines and line triangles to extrusion builder
            for (var i = 0; i < capLineCount; ++i)
            {
                var l0A = cap.Lines[i].A;
                var l1A = l0A + capVertexCount;
                var l0B = cap.Lines[i].B;
                var l1B = l0B + capVertexCount;

                // A degenerate line marks a single point and becomes only a longitudinal edge,
                // with no side faces.
                if (l0A == l0B)
                {
                    extrusion.Lines.Add(new LineLookup(l0A, l1A));
                }
                else
                {
                    extrusion.Lines.Add(new LineLookup(l0A, l0B));
                    extrusion.Lines.Add(new LineLookup(l1A, l1B));

                    // Two triangles form the side quad between the line on each cap.
                    extrusion.Triangles.Add(new TriangleLookup(l0A, l0B, l1B));
                    extrusion.Triangles.Add(new TriangleLookup(l0A, l1B, l1A));
                }
            }
        }

        #region payload check

        private sealed class CheckedPayload
        {
            public bool IsSupported;

            public LogiKalSimplificationLevel LevelOfDetail;

            public bool ConsiderCuts;

            public ProfilePart Profile;

            /// <summary>
            /// The section for the level of detail
            /// </summary>
            public Section Section;

            public Point3D[][] Caps;
        }

        private CheckedPayload CheckPayloadCached(
            NodePayload payload,
            LogiKalSimplificationLevel lod,
            ProfileTesselationSettings profileTesselationSettings)
        {
            var result = _cachedCheckPayloadResult.Value;
            // The cache key is payload reference, level and whether cuts are considered.
            if (result != null && result.LevelOfDetail == lod && result.ConsiderCuts == profileTesselationSettings.ConsiderCuts && ReferenceEquals(result.Profile, payload))
            {
                return result;
            }

            return _cachedCheckPayloadResult.Value = CheckPayload(payload, lod, profileTesselationSettings);
        }

        private  CheckedPayload CheckPayload(
            NodePayload payload, 
            LogiKalSimplificationLevel lod,
            ProfileTesselationSettings profileTesselationSettings)
        {
            // Returned unsupported unless every check below passes.
            var result = new CheckedPayload { LevelOfDetail = lod, ConsiderCuts = profileTesselationSettings.ConsiderCuts };

            // check basic compatibility for cast
            if (!(payload is ProfilePart profile))
            {
                return result;
            }

            result.Profile = profile;
            var segments = profile.NormedAxis.Segments;
            // Only a single straight segment is handled; arcs or multi-segment axes are rejected.
            if (segments.Count != 1)
            {
                return result;
            }

            // check if segment is a line
            var line = segments[0] as LineSegment;
            if (line == null)
            {
                return result;
            }

            // there must be a section for the given lod
            if (!profile.SectionRepository.TryGetValue(lod, out var section))
            {
                return result;
            }

            result.Section = section;

            // check machinings
            var cuts = profile.GetCuts().ToList();

            // if they are disabled those values are just ignored.
            var planes = profileTesselationSettings.ConsiderCuts
                ? cuts.Select(cut => cut.NormedPlane).ToList()
                : new List<Plane>();

            Plane plane0 = null, plane1 = null;
            // A cut whose normal points along the axis ends the profile, any other starts it; with
            // several cuts of one kind the last wins.
            var distances = planes.Select(plane =>
            {
                var dot = plane.Normal.GetScalarProduct(line.Direction);

                if (dot > 0)
                {
                    plane1 = plane;
                    return dot;
                }

                plane0 = plane;
                return dot;
            }).ToList();

            // cannot handle two planes facing the same direction
            if (planes.Count == 2 && distances[0] * distances[1] >= 0.0)
            {
                return result;
            }

            // plane[0] should be facing the wrong direction
            // plane[1] should be facing the right direction
            // i.e. dotted by the axis of the profile

            // LoD 5 is culled by tesselation, so definitive caps must always be calculated with the
            // available highest LoD.
            if (lod == LogiKalSimplificationLevel.Five || !profile.SectionRepository.TryGetValue(LogiKalSimplificationLevel.Five, out var highestLodSection))
            {
                // if there is no other, a cap must have been built with this
                highestLodSection = section;
            }

            var sectionBounds = highestLodSection.Bounds(new Pivot());

            const double x0 = 0;
            // The profile runs in normed space from x = 0 to the X of its direction vector.
            var x1 = line.Direction.X;

            var xP = sectionBounds.P0.X;
            var xO = sectionBounds.P1.X;
            var yP = sectionBounds.P0.Y;
            var yO = sectionBounds.P1.Y;
            // Points 0 to 3 are the section bounding rectangle, point 4 the section origin used as
            // cap translation.
            var cap0 = new[]
            {
                new Point3D(x0, xP, yP), new Point3D(x0, xO, yP), new Point3D(x0, xO, yO), new Point3D(x0, xP, yO),
                new Point3D(x0, 0, 0)
            };
            if (plane0 != null)
            {
                ProjectAlongX(cap0, plane0);
            }

            var cap1 = new Point3D[]
            {
                new Point3D(x1, xP, yP), new Point3D(x1, xO, yP), new Point3D(x1, xO, yO), new Point3D(x1, xP, yO),
                new Point3D(x1, 0, 0)
            };
            if (plane1 != null)
            {
                ProjectAlongX(cap1, plane1);
            }


            result.Caps = new[] { cap0, cap1 };
            result.IsSupported = true;
            return result;
        }



        /// <summary>
        /// Moves each point along X onto the plane, keeping Y and Z; a plane whose normal has no X
        /// part would divide by zero.
        /// </summary>
        private static void ProjectAlongX(Point3D[] points, Plane plane)
        {
            // transform into equation of form:
            //     a * x + b * y + c * z = d
            var normal = plane.Normal;
            var a = normal.X;
            var b = normal.Y;
            var c = normal.Z;
            var d = plane.DistanceToOrigin;

            // solve for x (general):
            //     x = (d - b * y - c * z) / a
            // the division by a is done once and reused for all points:
            var invA = 1.0 / a;
            for (var i = 0; i < points.Length; ++i)
            {
                points[i].X = (d - b * points[i].Y - c * points[i].Z) * invA;
            }
        }

        #endregion
    }
#pragma warning restore 1591
}
