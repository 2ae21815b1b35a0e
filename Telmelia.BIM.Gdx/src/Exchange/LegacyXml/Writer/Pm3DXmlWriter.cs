/*
 * Serializes a tree of graph nodes into one XML document whose root is LOGIOBJ. Write walks the
 * tree depth-first through WriteNode, which picks a writer by the node's payload type. Each such
 * writer opens an element, writes its attributes and fixed children, and returns an action that
 * closes the element once the node's children have been written inside it. Profiles that carry an
 * original section register their section repository in a shared dictionary. After the tree is
 * done, WriteBlocks emits each collected repository once under BLOCKS and then clears the
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Bounds;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Math;
using Path = Telmelia.BIM.Gdx.Construction.Geometry.Path;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml.Writer
{
    /// <summary>
    /// The instance state is the XmlWriter and the block dictionary. Only WriteNode, WriteProfile,
    /// WriteElevation and WriteBlocks are instance methods; every other helper is static and writes
    /// to the writer passed to it.
    /// </summary>
    public sealed class Pm3DXmlWriter
    {
        /// <summary>
        /// Created once in the constructor and flushed at the end of each Write call.
        /// </summary>
        private readonly XmlWriter _writer;
        /// <summary>
        /// Section repositories referenced by BLOCKREF elements, keyed by repository Id.
        /// WriteProfile fills it while the tree is written, so BLOCKS lists exactly the referenced
        /// blocks. The first repository seen for an Id is kept, and later ones with the same Id are
        /// ignored.
        /// </summary>
        private readonly Dictionary<string, SectionContainer> _blocks = new Dictionary<string, SectionContainer>();

        public Pm3DXmlWriter(TextWriter buffer, XmlWriterSettings xmlWriterSettings)
        {
            // Wraps the caller's TextWriter. Buffered output reaches it only after a flush, which
            // Write performs at its end.
            _writer = XmlWriter.Create(buffer, xmlWriterSettings);
        }

        public void Write(Node node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Passing true writes standalone="yes" into the XML declaration.
            _writer.WriteStartDocument(true);
            _writer.WriteStartElement("LOGIOBJ");

            // Order matters here: WriteNode fills _blocks as profiles are visited, so WriteBlocks
            // must run after it to list every referenced block. Both run inside the still-open
            // LOGIOBJ element.
            WriteNode(_writer, node);
            WriteBlocks(_writer);

            _writer.WriteEndElement();
            _writer.WriteEndDocument();

            // Pushes the buffered XML into the TextWriter. The XmlWriter itself is left open.
            _writer.Flush();
        }

        /// <summary>
        /// Orders two glass polygon pairs by the distance between x's inner-contour origin and y's
        /// outer-contour origin, signed by the projection onto x's inner normal. Nulls sort first,
        /// and two nulls compare as equal.
        /// </summary>
        private static class GlassPolygonsComparer
        {
            public static int Compare(GlassPolygons x, GlassPolygons y)
            {
                if (x == null)
                {
                    if (y == null)
                    {
                        return 0;
                    }
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                // d points from y's outer origin to x's inner origin. Example with normal (0,0,1):
                // d = (0,0,2) gives length 2 and projection 2, so the result is (int)(2*1000*2) =
                // 4000. With normal (0,0,-1) the result is -4000.
                var d = x.InnerContour.System.Zero - y.OuterContour.System.Zero;
                var scalareProduct = d.GetScalarProduct(x.InnerContour.System.Pivot.Z);

                // When d is almost perpendicular to the normal, the factor becomes 1 and the
                // result is the distance times 1000. Example: d = (3,0,0) gives 3000.
                if (scalareProduct.AlmostZero(1e-05))
                {
                    scalareProduct = 1;
                }

                // The cast truncates toward zero, so small offsets compare as equal. Example: d =
                // (0,0,0.02) with normal (0,0,1) gives 0.02*1000*0.02 = 0.4, which becomes 0.
                return (int)(d.Length * 1000 * scalareProduct);
            }
        }

        /// <summary>
        /// Produces "$" followed by four two-digit uppercase hex bytes, in the order 255 minus
        /// alpha, blue, green, red. Example: opaque red (A=255, R=255, G=0, B=0) gives "$000000FF".
        /// A null color gives "$00000000" and an empty description.
        /// </summary>
        private static void ConvertCoatingToHexString(SurfaceColor color, out string hexString, out string description)
        {
            description = color?.Description ?? string.Empty;

            hexString = color == null ? "$00000000" : string.Format("${0:X2}{1:X2}{2:X2}{3:X2}", 0xFF - color.Color.A, color.Color.B, color.Color.G, color.Color.R);
        }

        /// <summary>
        /// Returns WriteEndElement bound to the writer. Invoking it closes whichever element is
        /// innermost at that moment, so all nested content must be written first and the action
        /// invoked once per element opened.
        /// </summary>
        private static Action MakeScope(XmlWriter writer)
        {
            return writer.WriteEndElement;
        }

        /// <summary>
        /// Builds a path that walks the points backwards, with its coordinate system at the last
        /// point built by PivotNormal.FromYz from vt and vo. Example: [A, B, C] gives a path with
        /// origin C and lines to B, then A. An empty sequence throws, because the last index is
        /// read first.
        /// </summary>
        private static Path MakeReversedPath(IEnumerable<Point3D> points, Vector3D vo, Vector3D vt)
        {
            var pointList = new List<Point3D>(points);
            var reversedPath = new Path(new CoordinateSystem(pointList[pointList.Count - 1], PivotNormal.FromYz(vt, vo)));
            // The last point is already the path origin, so it is dropped before reversing;
            // otherwise the first segment would have zero length.
            pointList.RemoveAt(pointList.Count - 1);
            pointList.Reverse();
            foreach (var point in pointList)
            {
                reversedPath.Line(point);
            }

            return reversedPath;
        }

        private static void WritePosition(XmlWriter writer, double position)
        {
            writer.WriteAttributeDouble("POSITION", position, 7);
        }

        /// <summary>
        /// Writes a vector as three attributes, named X, Y and Z by default. Callers pass other
        /// names such as SX/SY/SZ or MX/MY/MZ to put several triples on one element.
        /// </summary>
        private static void WriteVector(XmlWriter writer, Vector3D v, string x = "X", string y = "Y", string z = "Z")
        {
            writer.WriteAttributeDouble(x, v.X, 7);
            writer.WriteAttributeDouble(y, v.Y, 7);
            writer.WriteAttributeDouble(z, v.Z, 7);
        }

        private static void WritePoint(XmlWriter writer, Point3D v, string x = "X", string y = "Y", string z = "Z")
        {
            WriteVector(writer, v.AsPositionVector(), x, y, z);
        }

        /// <summary>
        /// Same as WritePoint, but passes 3 instead of 7 to WriteAttributeDouble. It is used only
        /// for glass polygon vertices.
        /// </summary>
        private static void WriteGlassPoint(XmlWriter writer, Point3D v, string x = "X", string y = "Y", string z = "Z")
        {
            writer.WriteAttributeDouble(x, v.X, 3);
            writer.WriteAttributeDouble(y, v.Y, 3);
            writer.WriteAttributeDouble(z, v.Z, 3);
        }

        /// <summary>
        /// Writes MATRIX with 16 attributes named M{row}_{column}, taken from matrix[i, j]; for
        /// example, M0_3 is row 0, column 3. The element is skipped when the matrix is AlmostEqual
        /// to identity with tolerance 1e-05, so an absent MATRIX stands for such a matrix.
        /// </summary>
        private static void WriteMatrix(XmlWriter writer, Matrix3D matrix)
        {
            if (matrix.AlmostEqual(Matrix3D.IdentityMatrix, 1e-05))
            {
                return;
            }
            
            writer.WriteStartElement("MATRIX");

            for (byte i = 0; i < 4; i++)
            {
                for (byte j = 0; j < 4; j++)
                {
                    writer.WriteAttributeDouble(string.Format("M{0}_{1}", i, j), matrix[i, j], 7);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens HARDWAREGROUP and writes one HARDWARE element for each direct child of the owner
        /// whose payload is a HardwarePart. WriteNode has no case for HardwarePart, so hardware
        /// appears only through this loop. WriteNode still recurses into all the group's children
        /// afterwards, inside the still-open group element.
        /// </summary>
        private static Action WriteHardwareGroup(XmlWriter writer, HardwareGroup hardwareGroup)
        {
            writer.WriteStartElement("HARDWAREGROUP");
            // Format "B" writes the GUID in braces, like {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            writer.WriteAttributeString("GUID", hardwareGroup.Owner.UniqueIdentifier.ToString("B"));
            writer.WriteAttributeString("TYPE", ((int)hardwareGroup.GroupType).ToString());

            foreach (var child in hardwareGroup.Owner.Controller.Children)
            {
                var hardwareItem = child.Payload as HardwarePart;
                if (hardwareItem != null)
                {
                    WriteHardware(writer, hardwareItem);
                }
            }

            return MakeScope(writer);
        }

        /// <summary>
        /// Unlike the node writers, this one closes its own element. It writes GUID, an optional
        /// MATRIX and a PARTS list with one PART per geometry reference.
        /// </summary>
        private static void WriteHardware(XmlWriter writer, HardwarePart hardware)
        {
            writer.WriteStartElement("HARDWARE");
            writer.WriteAttributeString("GUID", hardware.Owner.UniqueIdentifier.ToString("B"));
            WriteMatrix(writer, hardware.Matrix);

            writer.WriteStartElement("PARTS");
            foreach (var geometryReference in hardware.GeometryReferences)
            {
                WritePart(writer, geometryReference);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// PART carries only the COLOR hex string as an attribute, plus a GEOMETRYREFERENCE child
        /// holding the reference key.
        /// </summary>
        private static void WritePart(XmlWriter writer, GeometryReference geometryReference)
        {
            writer.WriteStartElement("PART");

            string colorCoating;
            string colorCoatingDescription;
            ConvertCoatingToHexString(geometryReference.SurfaceColor, out colorCoating, out colorCoatingDescription);
            writer.WriteAttributeString("COLOR", colorCoating);

            writer.WriteStartElement("GEOMETRYREFERENCE");
            writer.WriteAttributeString("KEY", geometryReference.Reference);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// This is an instance method because it registers section repositories in _blocks. Inside
        /// PROFILE the order is: optional MATRIX, COLOR, AXIS, then BLOCKREF, CUT, chop cuts and
        /// MACHININGS. That last group is written only when an Original section exists and has at
        /// least one polygon; otherwise it is omitted entirely.
        /// </summary>
        private Action WriteProfile(XmlWriter writer, ProfilePart profilePart)
        {
            writer.WriteStartElement("PROFILE");
            writer.WriteAttributeString("GUID", profilePart.Owner.UniqueIdentifier.ToString("B"));
            writer.WriteAttributeString("SUPPLIER", profilePart.ArticleKey.Supplier);
            writer.WriteAttributeString("NUMBER", profilePart.ArticleKey.Number);
            writer.WriteAttributeString("ARTICLETYPE", ((int)profilePart.ArticleType).ToString("D"));
            writer.WriteAttributeString("DESCRIPTION", profilePart.Description);
            writer.WriteAttributeString("PROFILEUSETYPE", ProfileUseTypeStringConverter.EnumToString(profilePart.ProfileUseType));
            WriteMatrix(writer, profilePart.Matrix);

            string colorCoatingInside;
            string colorCoatingInsideDescription;
            ConvertCoatingToHexString(profilePart.Coatings.InsideCoating, out colorCoatingInside, out colorCoatingInsideDescription);
            string colorCoatingOutside;
            string colorCoatingOutsideDescription;
            ConvertCoatingToHexString(profilePart.Coatings.OutsideCoating, out colorCoatingOutside, out colorCoatingOutsideDescription);
            // COLOR is always written. Descriptions appear only when non-empty, while RGB_INSIDE
            // and RGB_OUTSIDE are always present and read "$00000000" for a null coating.
            writer.WriteStartElement("COLOR");
            if (!string.IsNullOrEmpty(colorCoatingInsideDescription))
            {
                writer.WriteAttributeString("DESCRIPTION_INSIDE", colorCoatingInsideDescription);
            }
            if (!string.IsNullOrEmpty(colorCoatingOutsideDescription))
            {
                writer.WriteAttributeString("DESCRIPTION_OUTSIDE", colorCoatingOutsideDescription);
            }
            writer.WriteAttributeString("RGB_INSIDE", colorCoatingInside);
            writer.WriteAttributeString("RGB_OUTSIDE", colorCoatingOutside);
            writer.WriteEndElement();

            WriteProfileAxis(writer, profilePart);
            if (profilePart.SectionRepository.Sections.TryGetValue(LogiKalSimplificationLevel.Original, out var section) &&
                section.Polygons.Any())
            {
                writer.WriteStartElement("BLOCKREF");
                writer.WriteAttributeString("NAME", profilePart.SectionRepository.Id);
                writer.WriteEndElement();
                // Several profiles can share a repository Id and then reference a single BLOCK.
                // The check is needed because Dictionary.Add throws on a duplicate key.
                if (!_blocks.ContainsKey(profilePart.SectionRepository.Id))
                {
                    _blocks.Add(profilePart.SectionRepository.Id, profilePart.SectionRepository);
                }
                WriteCuts(writer, profilePart);
                WriteChopCutsFromEnd(writer, profilePart);
                WriteMachiningGroups(writer, profilePart);
            }

            return MakeScope(writer);
        }

        /// <summary>
        /// Only the first axis segment is used, and it is written reversed: STARTPOINT is the
        /// segment's end and ENDPOINT is the axis origin. An empty Segments list throws.
        /// </summary>
        private static void WriteProfileAxis(XmlWriter writer, ProfilePart profilePart)
        {
            writer.WriteStartElement("AXIS");
            bool isArc;
            Path flippedPath;
            var segment = profilePart.Axis.Segments[0] as ArcSegment;
            if (segment != null)
            {
                isArc = true;
                writer.WriteAttributeString("ISARC", "1");
                // For an arc, the reversed path holds three points, [end, point on arc, origin];
                // for a line it holds two, [end, origin]. ENDPOINT therefore reads index 2 or 1.
                flippedPath = MakeReversedPath(new List<Point3D>
                {
                    profilePart.Axis.System.Zero, 
                    profilePart.Axis.System.Zero + segment.ToPointOnArc, 
                    segment.GetEndPoint(profilePart.Axis.System.Zero) 
                },
                    profilePart.Axis.System.Pivot.Z, 
                    profilePart.Axis.System.Pivot.X);
            }
            else
            {
                isArc = false;
                writer.WriteAttributeString("ISARC", "0");
                flippedPath = MakeReversedPath(new List<Point3D>
                {
                    profilePart.Axis.System.Zero, 
                    profilePart.Axis.Segments[0].GetEndPoint(profilePart.Axis.System.Zero)
                }, 
                    profilePart.Axis.System.Pivot.Z, 
                    profilePart.Axis.System.Pivot.X);
            }

            writer.WriteStartElement("STARTPOINT");
            WritePoint(writer, flippedPath.Points[0]);
            writer.WriteEndElement();
            int index;
            if (isArc)
            {
                writer.WriteStartElement("MIDPOINT");
                WritePoint(writer, flippedPath.Points[1]);
                writer.WriteEndElement();
                index = 2;
            }
            else
            {
                index = 1;
            }

            writer.WriteStartElement("ENDPOINT");
            WritePoint(writer, flippedPath.Points[index]);
            writer.WriteEndElement();

            // VECTOP is the negated X axis and VECOUT the Z axis of the reversed path's system,
            // which FromYz builds from the axis Pivot.X and Pivot.Z.
            writer.WriteStartElement("VECTOP");
            WriteVector(writer, flippedPath.System.Pivot.X.Negated);
            writer.WriteEndElement();

            writer.WriteStartElement("VECOUT");
            WriteVector(writer, flippedPath.System.Pivot.Z);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes MACHININGS only when at least one group exists, with one MACHININGGROUP per group
        /// and one MACHINING per entry inside it.
        /// </summary>
        private static void WriteMachiningGroups(XmlWriter writer, ProfilePart profilePart)
        {
            var machiningGroups = profilePart.GetMachiningGroups().ToList();
            if (machiningGroups.Count == 0)
            {
                return;
            }

            writer.WriteStartElement("MACHININGS");

            foreach (var machiningGroup in machiningGroups)
            {
                writer.WriteStartElement("MACHININGGROUP");
                // FROMMACRO, FROMSUBMACRO and NAME are all written under the same check on
                // FromMacro being non-null.
                if (machiningGroup.FromMacro != null)
                {
                    writer.WriteAttributeString("FROMMACRO", machiningGroup.FromMacro);
                }
                if (machiningGroup.FromMacro != null)
                {
                    writer.WriteAttributeString("FROMSUBMACRO", machiningGroup.FromSubMacro);
                }
                if (machiningGroup.FromMacro != null)
                {
                    writer.WriteAttributeString("NAME", machiningGroup.Name);
                }

                if (machiningGroup.MirroredX != null)
                {
                    writer.WriteAttributeString("MIRROREDX", machiningGroup.MirroredX);
                }

                foreach (var machiningContainerEntry in machiningGroup.Machinings)
                {
                    writer.WriteStartElement("MACHINING");
                    // The enum's numeric value is cast to char and written as that single
                    // character.
                    writer.WriteAttributeString("TYPE", ((char)machiningContainerEntry.MachiningType).ToString());
                    writer.WriteAttributeString("PRIOGROUP", machiningContainerEntry.PriorityGroup.ToString());
                    writer.WriteAttributeString("PRIORITY", machiningContainerEntry.Priority.ToString());
                    writer.WriteAttributeString("ID", machiningContainerEntry.Id.ToString());

                    // Each optional value yields an attribute only when it has a value; absent
                    // values write nothing rather than a default.
                    if (machiningContainerEntry.ExternalId.HasValue)
                    {
                        writer.WriteAttributeString("EXTERNALID", machiningContainerEntry.ExternalId.GetValueOrDefault().ToString());
                    }
                    if (machiningContainerEntry.Diameter.HasValue)
                    {
                        writer.WriteAttributeDouble("DIAMETER", machiningContainerEntry.Diameter.GetValueOrDefault());
                    }
                    if (machiningContainerEntry.Width.HasValue)
                    {
                        writer.WriteAttributeDouble("WIDTH", machiningContainerEntry.Width.GetValueOrDefault());
                    }
                    if (machiningContainerEntry.Height.HasValue)
                    {
                        writer.WriteAttributeDouble("HEIGHT", machiningContainerEntry.Height.GetValueOrDefault());
                    }
                    if (machiningContainerEntry.Angle.HasValue)
                    {
                        writer.WriteAttributeDouble("ANGLE", machiningContainerEntry.Angle.GetValueOrDefault());
                    }
                    if (machiningContainerEntry.CornerRadius.HasValue)
                    {
                        writer.WriteAttributeDouble("CORNERRADIUS", machiningContainerEntry.CornerRadius.GetValueOrDefault());
                    }
                    if (machiningContainerEntry.NoPostIntrusion.HasValue)
                    {
                        writer.WriteAttributeString("NOPOSTINTRUSION", machiningContainerEntry.NoPostIntrusion.GetValueOrDefault() ? "1" : "0");
                    }
                    if (machiningContainerEntry.MillingBroach.HasValue)
                    {
                        writer.WriteAttributeString("MILLINGBROACH", machiningContainerEntry.MillingBroach.GetValueOrDefault().ToString());
                    }

                    // Points become children named by index (POINT0, POINT1, ...). They follow all
                    // attributes, because XmlWriter accepts attributes only before child content.
                    for (var i = 0; i < machiningContainerEntry.Points.Count; i++)
                    {
                        writer.WriteStartElement("POINT" + i.ToString());
                        WritePoint(writer, machiningContainerEntry.Points[i]);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one CUT element covering at most the first two cuts of the profile, and nothing
        /// when there are no cuts.
        /// </summary>
        private static void WriteCuts(XmlWriter writer, ProfilePart profilePart)
        {
            // Gives the angle of toVector measured from orientation toward tangent. Examples: a
            // normal along orientation gives 0; one halfway between tangent and orientation gives
            // pi/4, which is 45 degrees.
            Func<Vector3D, Vector3D, Vector3D, double> determineAngle =
                (tangent, orientation, toVector) => Math.PI / 2 - Math.Atan2(toVector.GetScalarProduct(orientation), toVector.GetScalarProduct(tangent));

            var cuts = profilePart.GetCuts().ToList();
            if (cuts.Count == 0)
            {
                return;
            }

            writer.WriteStartElement("CUT");
            var angleIndex = 0;
            // The first cut writes LEFT1ANGLE and the second cut writes LEFT2ANGLE. Cuts after
            // the second write no angle. The angle is pi/2 minus
            // atan2 of the normal's Y and X components, in degrees. Example: a normal along the
            // tangent gives 90.
            foreach (var cut in cuts.Take(2))
            {
                writer.WriteAttributeDouble(++angleIndex == 1 ? "LEFT1ANGLE" : "LEFT2ANGLE",
                    determineAngle(profilePart.NormedAxis.System.Pivot.X, profilePart.NormedAxis.System.Pivot.Y, cut.NormedPlane.Normal)
                    * (180 / Math.PI));
            }

            // Cut points from the bounding box are in the axis-local system and are mapped through
            // this matrix before writing.
            var localToEnclosing = profilePart.Axis.System.MappingFrom();
            var box = IntersectionCalculator.GetBoundingBox(profilePart);
            var cutIndex = 0;
            // In this second pass the first cut writes STARTCUTS and the second writes ENDCUTS.
            // The angles were written in the earlier pass because CUT can take attributes only
            // before its first child element.
            foreach (var cut in cuts)
            {
                // cutIndex is tested before it is incremented, so the third cut sees 2 and stops
                // the loop.
                if (cutIndex++ > 1)
                {
                    break;
                }

                writer.WriteStartElement(cutIndex == 1 ? "STARTCUTS" : "ENDCUTS");
                // These vertices are where the cut plane meets the profile's bounding box.
                foreach (var v in IntersectionCalculator.DetermineCutPoints(box, cut.NormedPlane))
                {
                    writer.WriteStartElement("VERTEX");
                    WritePoint(writer, localToEnclosing * v);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one PANE per entry, in the given order, copying the color strings and
        /// descriptions as they are.
        /// </summary>
        private static void WritePanes(XmlWriter writer, IEnumerable<PaneInformation> paneInformations)
        {
            foreach (var paneInformation in paneInformations)
            {
                writer.WriteStartElement("PANE");

                string paneType;
                // Unknown, or any other location, writes an empty TYPE.
                switch (paneInformation.PaneLocation)
                {
                    case PaneLocation.Inside:
                        paneType = "INSIDE";
                        break;
                    case PaneLocation.Center:
                        paneType = "MIDDLE";
                        break;
                    case PaneLocation.Outside:
                        paneType = "OUTSIDE";
                        break;
                    default:
                        paneType = string.Empty;
                        break;
                }
                writer.WriteAttributeString("TYPE", paneType);
                writer.WriteAttributeString("ARGB_INSIDE", paneInformation.ArgbInside);
                writer.WriteAttributeString("ARGB_DESCRIPTION_INSIDE", paneInformation.ArgbInsideDescription);
                writer.WriteAttributeString("ARGB_OUTSIDE", paneInformation.ArgbOutside);
                writer.WriteAttributeString("ARGB_DESCRIPTION_OUTSIDE", paneInformation.ArgbOutsideDescription);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Inside GLASS the order is: attributes, optional MATRIX, the PANE elements, STRUCTURE,
        /// then POLYGONS. The returned action closes GLASS after the node's children.
        /// </summary>
        private static Action WriteGlass(XmlWriter writer, Glass glass)
        {
            writer.WriteStartElement("GLASS");
            writer.WriteAttributeString("GUID", glass.Owner.UniqueIdentifier.ToString("B"));
            // Writing "0" as typeid cause crash in GDB.dll
            if (glass.Type != 0)
            {
                var stringifiedGlassType = ((int)glass.Type).ToString(CultureInfo.InvariantCulture);
                writer.WriteAttributeString("TYPID", stringifiedGlassType);
            }
            // TYPNAME and NAME1 to NAME3 are always present, empty when null. The DESCRIPTION and
            // type attributes below appear only when non-empty.
            WriteAttributeStringDefaultEmpty(writer, "TYPNAME", glass.TypeName);
            writer.WriteAttributeString("ISTRANSPARENT", glass.IsTransparent ? "1" : "0");
            WriteAttributeStringDefaultEmpty(writer, "NAME1", glass.Name);
            WriteAttributeStringDefaultEmpty(writer, "NAME2", glass.InnerSpecialGlassName);
            WriteAttributeStringDefaultEmpty(writer, "NAME3", glass.OuterSpecialGlassName);

            WriteAttributeStringIfPresent(writer, "DESCRIPTION1", glass.Description1);
            WriteAttributeStringIfPresent(writer, "DESCRIPTION2", glass.Description2);
            WriteAttributeStringIfPresent(writer, "NAMEONPOSITION", glass.NameOnElevation);
            WriteAttributeStringIfPresent(writer, "CATEGORY", glass.Category);
            WriteAttributeStringIfPresent(writer, "INNERPANETYPE", glass.InnerPaneType);
            WriteAttributeStringIfPresent(writer, "MIDDLEPANETYPE", glass.MiddlePaneType);
            WriteAttributeStringIfPresent(writer, "OUTERPANETYPE", glass.OuterPaneType);

            /* When writing the polygons, GDB.DLL requires the first polygon to be the outer-most polygon and the last to be the inner-most.
             * The polygons are therefore ordered here by a simple heuristic that determines the order once per polygon.
             */
            var panesToWriteOrdered = GetPanesToWriteOrdered(glass);

            // Both lists come from the same sorted list, so polygons and panes keep one order.
            // GlassPolygons children carry no pane and are dropped by OfType.
            var glassPolygonsOrdered = panesToWriteOrdered
                .Select(paneToWriteOrdered => paneToWriteOrdered.Item1)
                .ToList();

            var glassPanesOrdered = panesToWriteOrdered
                .Select(paneToWriteOrdered => paneToWriteOrdered.Item2)
                .OfType<GlassPane>()
                .ToList();

            // If "PaneInformation" (Color) is null, then the "Glass" is the 3rd party definition from GAEB-2000 -> ColS.
            var paneInformations = glass.PaneInformations == null
                ? RecreatePaneInformations(glassPanesOrdered).ToList()
                : glass.PaneInformations.ToList();

            WriteMatrix(writer, glass.Matrix);
            WritePanes(writer, paneInformations);

            writer.WriteStartElement("STRUCTURE");
            writer.WriteAttributeDouble("THICKNESS", glass.Thickness, 3);
            writer.WriteAttributeString("STEPGLASS", glass.IsStepGlass ? "1" : "0");
            // STEPGLASSSIDE is written only for step glass.
            if (glass.IsStepGlass)
            {
                writer.WriteAttributeString("STEPGLASSSIDE", glass.StepGlassSide);
            }

            writer.WriteAttributeDouble("D1", glass.InsidePaneThickness, 3);
            writer.WriteAttributeDouble("Z1", glass.Space1, 3);
            writer.WriteAttributeDouble("D2", glass.CenterPaneThickness, 3);
            writer.WriteAttributeDouble("Z2", glass.Space2, 3);
            writer.WriteAttributeDouble("D3", glass.OutsidePaneThickness, 3);
            writer.WriteEndElement();

            writer.WriteStartElement("POLYGONS");
            foreach (var polygon in glassPolygonsOrdered)
            {
                WriteGlassPolygon(writer, polygon);
            }
            writer.WriteEndElement();

            return MakeScope(writer);
        }

        /// <summary>
        /// Converts a distance measured from the axis start into one measured from the end.
        /// Example: a length of 2000 and a chop at 150 give POSITION 1850.
        /// </summary>
        private static void WriteChopCutFromEnd(XmlWriter writer, double profileLength, double chopPosition, string elementName)
        {
            writer.WriteStartElement(elementName);
            WritePosition(writer, profileLength - chopPosition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes chop cuts only when the first normed-axis segment is a line; the profile length
        /// is that line's direction length. Arcs and empty axes write nothing.
        /// </summary>
        private static void WriteChopCutsFromEnd(XmlWriter writer, ProfilePart profilePart)
        {
            var axisSegments = profilePart.NormedAxis.Segments;
            if (axisSegments.Count == 0)
            {
                return;
            }

            var axisLine = axisSegments[0] as LineSegment;
            if (axisLine == null)
            {
                return;
            }
            var profileLength = axisLine.Direction.Length;

            // The end chop is written as STARTCHOPCUT and the start chop as ENDCHOPCUT, in line
            // with the reversed axis that WriteProfileAxis writes.
            if (profilePart.EndChopCutDistanceFromStart.HasValue)
            {
                WriteChopCutFromEnd(writer, profileLength, profilePart.EndChopCutDistanceFromStart.Value, "STARTCHOPCUT");
            }

            if (profilePart.StartChopCutDistanceFromStart.HasValue)
            {
                WriteChopCutFromEnd(writer, profileLength, profilePart.StartChopCutDistanceFromStart.Value, "ENDCHOPCUT");
            }
        }

        /// <summary>
        /// Lazily yields one entry per pane, using the pane's single surface color for both the
        /// inside and the outside values.
        /// </summary>
        private static IEnumerable<PaneInformation> RecreatePaneInformations(IReadOnlyList<GlassPane> glassPanesOrdered)
        {
            for (var i = 0; i < glassPanesOrdered.Count; i++)
            {
                string colorCoatingHexString;
                string colorCoatingHexStringDescription;
                ConvertCoatingToHexString(glassPanesOrdered[i].SurfaceColor, out colorCoatingHexString, out colorCoatingHexStringDescription);

                // Location follows the index only when there are 1 to 3 panes: 0 is Inside, 1 is
                // Center, 2 is Outside. Two panes give Inside and Center. With four or more panes
                // every entry is Unknown, which WritePanes writes as an empty TYPE.
                var paneLocation = glassPanesOrdered.Count >= 1 && glassPanesOrdered.Count <= 3 
                    ? i == 0 
                        ? PaneLocation.Inside 
                        : i == 1 
                            ? PaneLocation.Center 
                            : i == 2 
                                ? PaneLocation.Outside
                                : PaneLocation.Unknown
                    : PaneLocation.Unknown;

                yield return new PaneInformation(paneLocation, colorCoatingHexString, colorCoatingHexStringDescription,
                    colorCoatingHexString, colorCoatingHexStringDescription);
            }
        }

        /// <summary>
        /// Writes two POLYGON elements, the inner contour first and then the outer contour.
        /// </summary>
        private static void WriteGlassPolygon(XmlWriter writer, GlassPolygons data)
        {
            Action<Path> writePathFunction = delegate(Path path)
            {
                writer.WriteStartElement("POLYGON");

                writer.WriteStartElement("NORMAL");
                WriteVector(writer, path.System.Pivot.Z);
                writer.WriteEndElement();

                // Segments give end points relative to their start, so currentPosition tracks the
                // start of each segment. The origin itself is not written; each VERTEX is a
                // segment's end point.
                var currentPosition = path.System.Zero;
                foreach (var segment in path.Segments)
                {
                    writer.WriteStartElement("VERTEX");

                    var arcSegment = segment as ArcSegment;
                    if (arcSegment != null)
                    {
                        // An arc vertex also carries MX/MY/MZ, the point on the arc found by
                        // adding ToPointOnArc to the segment's start.
                        WriteGlassPoint(writer, currentPosition + arcSegment.ToPointOnArc, "MX", "MY", "MZ");
                    }

                    var endPoint = segment.GetEndPoint(currentPosition);
                    WriteGlassPoint(writer, endPoint);

                    writer.WriteEndElement();
                    currentPosition = endPoint;
                }

                writer.WriteEndElement();
            };

            writePathFunction(data.InnerContour);
            writePathFunction(data.OuterContour);
        }

        /// <summary>
        /// VECOUT is the matrix's third column, entries [0,2], [1,2] and [2,2].
        /// </summary>
        private static Action WriteInsertionSymbol(XmlWriter writer, InsertionSymbol node)
        {
            writer.WriteStartElement("INSERTIONSYMBOL");
            writer.WriteAttributeString("REFGUID", node.Owner.UniqueIdentifier.ToString("B"));
            var globalMatrix = node.Matrix;

            writer.WriteStartElement("VECOUT");
            WriteVector(writer, new Vector3D(globalMatrix[0, 2], globalMatrix[1, 2], globalMatrix[2, 2]));
            writer.WriteEndElement();

            // Points are transformed by the matrix, and each consecutive pair becomes one
            // SYMBOLLINE, so n points give n-1 lines and a single point gives none. The style and
            // the transformed normal d repeat on every line of the path.
            foreach (var path in node.Paths)
            {
                using (var enumerator = path.Geometry.Points.GetEnumerator())
                {
                    if (!enumerator.MoveNext())
                    {
                        continue;
                    }

                    var lastPoint = globalMatrix * enumerator.Current;
                    var d = globalMatrix * path.Geometry.System.Pivot.Z;
                    while (enumerator.MoveNext())
                    {
                        var startPoint = lastPoint;
                        lastPoint = globalMatrix * enumerator.Current;

                        writer.WriteStartElement("SYMBOLLINE");
                        writer.WriteAttributeDouble("WIDTH", path.Style.Width, 10);
                        writer.WriteAttributeString("PATTERN", ((int) path.Style.FrontPattern).ToString());
                        writer.WriteAttributeString("BACKPATTERN", ((int) path.Style.BackPattern).ToString());

                        writer.WriteStartElement("VERTICES");
                        writer.WriteStartElement("STARTPOINT");
                        WritePoint(writer, startPoint);
                        writer.WriteEndElement();
                        writer.WriteStartElement("ENDPOINT");
                        WritePoint(writer, lastPoint);
                        writer.WriteEndElement();
                        writer.WriteStartElement("VECOUT");
                        WriteVector(writer, d);
                        writer.WriteEndElement();
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    }
                }
            }

            return MakeScope(writer);
        }

        /// <summary>
        /// Depth-first: the parent's element stays open while its children are written, so they
        /// nest inside it. Payloads that match no case, such as GlassPane or HardwarePart, open no
        /// element, but their children are still visited at the current nesting level.
        /// </summary>
        private void WriteNode(XmlWriter writer, Node node)
        {
            var payload = node.Payload;

            Action beforeDeletion;
            ProfilePart profilePart;
            Glass glass;
            InsertionSymbol insertionSymbol;
            HardwareGroup hardwareGroup;

            if ((profilePart = payload as ProfilePart) != null)
            {
                beforeDeletion = WriteProfile(writer, profilePart);
            }
            else if ((glass = payload as Glass) != null)
            {
                beforeDeletion = WriteGlass(writer, glass);
            }
            else if ((insertionSymbol = payload as InsertionSymbol) != null)
            {
                beforeDeletion = WriteInsertionSymbol(writer, insertionSymbol);
            }
            else if ((hardwareGroup = payload as HardwareGroup) != null)
            {
                beforeDeletion = WriteHardwareGroup(writer, hardwareGroup);
            }
            else if (payload is Elevation)
            {
                beforeDeletion = WriteElevation(writer, node);
            }
            else if (payload is ProfileMemory)
            {
                beforeDeletion = WriteProfileMemory(writer, node);
            }
            else
            {
                beforeDeletion = null;
            }

            foreach (var child in node.Controller.Children)
            {
                WriteNode(writer, child);
            }

            // beforeDeletion is null when no element was opened, and then nothing is closed.
            if (beforeDeletion != null)
            {
                beforeDeletion();
            }
        }

        private Action WriteElevation(XmlWriter writer, Node elevationNode)
        {
            // Writes ELEVATION with the node's own GUID and opens ELEVATION3D inside it; the
            // node's children are then written within ELEVATION3D.
            _writer.WriteStartElement("ELEVATION");
            _writer.WriteAttributeString("GUID", elevationNode.UniqueIdentifier.ToString("B"));

            _writer.WriteStartElement("ELEVATION3D");

            return MakeScope(writer);
        }

        private static Action WriteProfileMemory(XmlWriter writer, Node memoryNode)
        {
            // PROFMEM takes its GUID from the node and its MATRIX from the node's payload.
            writer.WriteStartElement("PROFMEM");
            writer.WriteAttributeString("GUID", memoryNode.UniqueIdentifier.ToString("B"));
            WriteMatrix(writer, memoryNode.Payload.Matrix);

            return MakeScope(writer);
        }

        /// <summary>
        /// The first vertex becomes SX/SY/SZ attributes on the enclosing POLY or INNERPOLY and must
        /// be written before any child. Each later vertex becomes a VERTEX child.
        /// </summary>
        private static void WriteBlockVertices(XmlWriter writer, IEnumerable<Vertex> vertices)
        {
            var enumeratedVertices = vertices.ToList();
            var firstVertex = enumeratedVertices
                .FirstOrDefault()
                .Point;

            WritePoint(writer, MirrorPointY(firstVertex), "SX", "SY", "SZ");

            foreach (var vertex in enumeratedVertices.Skip(1))
            {
                writer.WriteStartElement("VERTEX");

                WritePoint(writer, MirrorPointY(vertex.Point));
                // Dw within 1e-07 of zero marks a LINE vertex; otherwise the vertex is an ARC and
                // DW carries the Dw value.
                if (vertex.Dw.AlmostZero(1e-07))
                {
                    writer.WriteAttributeString("TYPE", "LINE");
                }
                else
                {
                    writer.WriteAttributeString("TYPE", "ARC");
                    writer.WriteAttributeDouble("DW", vertex.Dw);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Maps (x, y, z) to (-y, x, z); for example, (3, 5, 0) becomes (-5, 3, 0). Every block
        /// vertex passes through it.
        /// </summary>
        private static Point3D MirrorPointY(Point3D point)
        {
            return new Point3D(-point.Y, point.X, point.Z);
        }

        /// <summary>
        /// POLY has an optional MATERIAL, the outer contour's start attributes and VERTEX children,
        /// then one INNERPOLY per inner contour.
        /// </summary>
        private static void WriteBlockPoly(XmlWriter writer, Polygon poly)
        {
            writer.WriteStartElement("POLY");

            var materialString = MaterialFactory.ToLkString(poly.Material);
            if (!string.IsNullOrEmpty(materialString))
            {
                writer.WriteAttributeString("MATERIAL", materialString);
            }

            WriteBlockVertices(writer, poly.OuterContour);

            foreach (var innerContour in poly.InnerContours)
            {
                writer.WriteStartElement("INNERPOLY");
                WriteBlockVertices(writer, innerContour);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Original sections are written directly into BLOCK. Every other level is wrapped in
        /// SIMPLIFIED, with STAGE holding the level's integer value.
        /// </summary>
        private static void WriteBlockStage(XmlWriter writer, LogiKalSimplificationLevel lod, Section section)
        {
            Action optionalCloseElement = null;
            if (lod != LogiKalSimplificationLevel.Original)
            {
                writer.WriteStartElement("SIMPLIFIED");
                writer.WriteAttributeString("STAGE", ((int)lod).ToString(CultureInfo.InvariantCulture));
                optionalCloseElement = MakeScope(writer);
            }

            foreach (var polygon in section.Polygons)
            {
                WriteBlockPoly(writer, polygon);
            }

            if (optionalCloseElement != null)
            {
                optionalCloseElement();
            }
        }

        /// <summary>
        /// BLOCKS is always written, and is empty when no profile registered a repository. Each
        /// BLOCK holds every level of its repository, not only Original.
        /// </summary>
        private void WriteBlocks(XmlWriter writer)
        {
            writer.WriteStartElement("BLOCKS");

            foreach (var keyValuePair in _blocks)
            {
                writer.WriteStartElement("BLOCK");
                writer.WriteAttributeString("NAME", keyValuePair.Key);

                foreach (var block in keyValuePair.Value.Sections)
                {
                    WriteBlockStage(writer, block.Key, block.Value);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            // Clearing makes a later Write call collect its blocks from scratch.
            _blocks.Clear();
        }

        /// <summary>
        /// Skips the attribute for both null and empty values, whereas
        /// WriteAttributeStringDefaultEmpty always writes it.
        /// </summary>
        private static void WriteAttributeStringIfPresent(XmlWriter writer, string localName, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteAttributeString(localName, value);
            }
        }

        /// <summary>
        /// Always writes the attribute, substituting an empty string for null.
        /// </summary>
        private static void WriteAttributeStringDefaultEmpty(XmlWriter writer, string localName, string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            writer.WriteAttributeString(localName, value);
        }

        /// <summary>
        /// Collects the glass's direct children. A non-dummy GlassPane becomes a pair built from
        /// ContourA and ContourB, a GlassPolygons child is taken as it is, and other payloads are
        /// ignored.
        /// </summary>
        private static List<Tuple<GlassPolygons, NodePayload>> GetPanesToWriteOrdered(Glass glass)
        {
            var glassPolygonsWithNodesOrdered = new List<Tuple<GlassPolygons, NodePayload>>();
            foreach (var child in glass.Owner.Controller.Children)
            {
                switch (child.Payload)
                {
                    case GlassPane glassPane:

                        if (glassPane.IsDummyPane)
                        {
                            // Do not draw dummy panes.
                            continue;
                        }

                        glassPolygonsWithNodesOrdered.Add(
                            new Tuple<GlassPolygons, NodePayload>(
                                new GlassPolygons(glassPane.ContourA, glassPane.ContourB),
                                child.Payload
                        ));

                        break;

                    case GlassPolygons glassPolygons:

                        glassPolygonsWithNodesOrdered.Add(
                            new Tuple<GlassPolygons, NodePayload>(
                                glassPolygons, // Catch "non-sorted" glass polygons and add them as they are.
                                child.Payload
                            ));

                        break;
                }
            }

            // The swapped arguments sort in descending comparer order. List.Sort is not stable, so
            // entries that compare as equal need not keep their child order.
            glassPolygonsWithNodesOrdered.Sort(
                delegate(Tuple<GlassPolygons, NodePayload> a, Tuple<GlassPolygons, NodePayload> b)
                {
                    return GlassPolygonsComparer.Compare(b.Item1, a.Item1);
                }
            );
            return glassPolygonsWithNodesOrdered;
        }
    }
}
