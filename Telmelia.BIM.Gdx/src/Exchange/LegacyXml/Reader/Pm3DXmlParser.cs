/*
 * Reads an XML export of a 3D construction model into a tree of Node objects. Read walks each
 * non-empty ELEVATION under the root. Each elevation's PROFMEM elements are dispatched by element
 * name to builders for profiles (or gaskets when the GUID is Guid.Empty), glass fillings,
 * insertion symbols and hardware groups, and each builder returns a Node that is attached to its
 * parent. Profiles take their cross-sections from BLOCK definitions inside the elevation being
 * parsed, found through the _currentElevation field and memoized per block name in _sectionCache,
 * so section lookup only works while ParseElevation runs. Glass fillings become pane and gap nodes
 * by pairing POLYGON paths with the STRUCTURE layer thicknesses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.Shared.Xml;
using Path = Telmelia.BIM.Gdx.Construction.Geometry.Path;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml.Reader
{
    /// <summary>
    /// Holds shared mutable state (the current elevation and the section cache), so one instance is
    /// not suited to concurrent Read calls.
    /// </summary>
    public sealed class Pm3DXmlParser
    {
        /// <summary>
        /// The parsed document; Read walks it again on every call.
        /// </summary>
        private readonly XDocument _document;
        /// <summary>
        /// Sections per block NAME, filled by ParseBlock and never cleared, so each block name is
        /// parsed once per parser and reused by later elevations and repeated Read calls.
        /// </summary>
        private readonly Dictionary<string, IReadOnlyDictionary<LogiKalSimplificationLevel, Section>> _sectionCache = new Dictionary<string, IReadOnlyDictionary<LogiKalSimplificationLevel, Section>>();
        /// <summary>
        /// The elevation element being parsed. ParseElevation sets it before reading profiles and
        /// clears it afterwards, and ParseBlock reads its BLOCKS child, so block references resolve
        /// only within that window.
        /// </summary>
        private XElement _currentElevation;

        /// <summary>
        /// Accepts an already loaded document; null is rejected at once so the parsing methods can
        /// assume a document.
        /// </summary>
        public Pm3DXmlParser(XDocument document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        /// <summary>
        /// Parses the whole string up front with XDocument.Parse, so malformed XML fails here
        /// rather than in Read.
        /// </summary>
        public static Pm3DXmlParser CreateFrom(string xmlContent)
        {
            if (xmlContent == null)
                throw new ArgumentNullException(nameof(xmlContent));

            return new Pm3DXmlParser(XDocument.Parse(xmlContent));
        }

        public static Pm3DXmlParser CreateFrom(Stream xmlStream)
        {
            if (xmlStream == null)
                throw new ArgumentNullException(nameof(xmlStream));

            // Rewinds before loading, so a stream that was just written or already read is parsed
            // from its beginning; this requires a seekable stream.
            xmlStream.Position = 0;

            return new Pm3DXmlParser(XDocument.Load(xmlStream));
        }

        /// <summary>
        /// Builds a new root node with a random id on each call and adds one child per elevation,
        /// in document order.
        /// </summary>
        public Node Read()
        {
            var rootParentNode = new Node(Guid.NewGuid());
            foreach (var child in _document.Root.ElementsCaseInsensitive("ELEVATION"))
            {
                // IsEmpty is true only for elements without content, such as <ELEVATION/>;
                // <ELEVATION></ELEVATION> is not empty and is parsed.
                if (child.IsEmpty)
                    continue;

                rootParentNode.Controller.Children
                                       .Add(ParseElevation(child));
            }

            return rootParentNode;
        }

        /// <summary>
        /// Dispatches on the upper-cased local name, so tag case does not matter. Any other name,
        /// including the MATRIX that ParseProfMem reads separately, adds nothing.
        /// </summary>
        private void ParseNode(Node parent, XElement element)
        {
            var elementName = element.Name.LocalName.ToUpper();
            switch (elementName)
            {
                // Nested profile memories recurse through ParseProfMem, so the tree can be
                // arbitrarily deep.
                case "PROFMEM":
                    parent.Controller.Children.Add(ParseProfMem(element));
                    break;

                case "PROFILE":
                    parent.Controller.Children.Add(ParseProfile(element));
                    break;

                case "GLASS":
                    parent.Controller.Children.Add(ParseGlass(element));
                    break;

                case "INSERTIONSYMBOL":
                    parent.Controller.Children.Add(ParseInsertionSymbol(element));
                    break;

                case "HARDWAREGROUP":
                    parent.Controller.Children.Add(ParseHardwareGroup(element));
                    break;
            }
        }

        /// <summary>
        /// Turns a '$'-prefixed hex value into a colour. Null, empty or the literal "$00000000"
        /// yield null, which callers use to fall back to another colour or to no colour.
        /// </summary>
        private static SurfaceColor ConvertHexStringToColor(string colorHex, string description)
        {
            if (string.IsNullOrEmpty(colorHex) || colorHex == "$00000000")
                return null;

            var hex = colorHex.TrimStart('$');
            // The digits are read as a 32-bit integer and split into bytes from least significant
            // up: "$000000FF" gives 255, bytes [255,0,0,0], so red 255, green 0, blue 0, and byte
            // 3 (0) becomes alpha 255. More than eight hex digits make int.Parse overflow.
            var bytes = BitConverter.GetBytes(int.Parse(hex, NumberStyles.HexNumber));

            // GetBytes follows machine byte order; reversing on big-endian hosts keeps bytes[0]
            // the least significant byte, so the channel mapping is the same on every host.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            var red = bytes[0];
            var green = bytes[1];
            var blue = bytes[2];
            var alpha = bytes[3];

            // The top byte is inverted before use: a stored 0 becomes fully opaque (255) and a
            // stored 255 fully transparent (0).
            var color = System.Drawing.Color.FromArgb(255 - alpha, red, green, blue);

            return new SurfaceColor(color, description ?? string.Empty);
        }

        /// <summary>
        /// Creates a complete dictionary of Sections for all LOD values.
        /// The block from which the sections are read, defines sections only up to a certain LOD.
        /// For example if a block (polygon) defines 4 Sections for 4 LOD values, a boundingBox section has to be created for the LOD 5.
        /// </summary>
        /// <param name="sectionsCached"></param>
        /// <returns></returns>
        private static Dictionary<LogiKalSimplificationLevel, Section> CreateCompleteSections(IReadOnlyDictionary<LogiKalSimplificationLevel, Section> sectionsCached)
        {
            // Works on a copy, so adding a level Five entry below never changes the dictionary
            // held in _sectionCache.
            var sections = sectionsCached.ToDictionary(section => section.Key, section => section.Value);

            // An existing level Five section with at least one polygon is kept; a missing, null or
            // polygon-free one is rebuilt from Original.
            if (sections.TryGetValue(LogiKalSimplificationLevel.Five, out var boundingBoxSection) &&
                boundingBoxSection != null &&
                boundingBoxSection.Polygons.Count > 0)
                return sections;

            // Without Original geometry there is nothing to box, so the copy is returned as it
            // was.
            if (!sections.TryGetValue(LogiKalSimplificationLevel.Original, out var polygonSection))
                return sections;

            // One box polygon per Original polygon, each keeping that polygon's material; three
            // Original polygons give a level Five section of three boxes.
            var boundingBoxPolygons = polygonSection.Polygons
                                                   .Select(CreateBoundingBoxPolygon)
                                                   .ToList();

            sections[LogiKalSimplificationLevel.Five] = new Section(boundingBoxPolygons);

            return sections;
        }

        /// <summary>
        /// Takes the polygon's bounds in a default PivotNormal frame and turns them back into a
        /// polygon with the same material.
        /// </summary>
        private static Polygon CreateBoundingBoxPolygon(Polygon polygon)
        {
            return polygon.Bounds(new PivotNormal()).ToPolygon(polygon.Material);
        }

        /// <summary>
        /// Requires a GUID attribute. Only PROFMEM elements under the ELEVATION3D child become
        /// children of the elevation node.
        /// </summary>
        private Node ParseElevation(XElement element)
        {
            _currentElevation = element;
            var node = new Node(
                                Guid.Parse(XmlUtils.GetAttributeOrThrow(element, "GUID").Value),
                                new Elevation());

            foreach (var child in element.ElementCaseInsensitive("ELEVATION3D").ElementsCaseInsensitive("PROFMEM"))
            {
                node.Controller.Children.Add(ParseProfMem(child));
            }

            // Cleared so that ParseBlock cannot resolve blocks against this elevation once its
            // profiles are done.
            _currentElevation = null;
            return node;
        }

        /// <summary>
        /// A profile memory carries its own MATRIX (identity when absent) and gets every recognised
        /// child element, in document order, as a child node.
        /// </summary>
        private Node ParseProfMem(XElement element)
        {
            var parent = new Node(Guid.Parse(XmlUtils.GetAttributeOrThrow(element, "GUID").Value), new ProfileMemory());

            parent.Payload.Matrix = ParseMatrix(element.ElementCaseInsensitive("MATRIX"));

            foreach (var node in element.Elements())
                ParseNode(parent, node);

            return parent;
        }

        /// <summary>
        /// Null when POSITION is absent, which callers treat as no chop; a present but non-numeric
        /// value throws FormatException.
        /// </summary>
        private static double? ParsePosition(XElement xElement)
        {
            // In case we run into trouble in the future with decimal separators, the parse method can always be converted to the decimal specific one
            var position = xElement.Attribute("POSITION");
            if (position == null)
                return null;
            return double.Parse(position.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns a chop element's POSITION into a distance measured back from the end of the axis
        /// line: a line of length 1000 with POSITION 150 gives 850. The result is null when the
        /// element is missing, when the axis is not exactly one LineSegment, or when POSITION is
        /// absent.
        /// </summary>
        private static double? ParseChopPositionFromEnd(XElement xElement, ProfilePart profilePart, string elementName)
        {
            var startChop = xElement.ElementCaseInsensitive(elementName);
            if (startChop == null)
                return null;

            var segments = profilePart.NormedAxis.Segments;

            // A chop is only supported on a single actual line (not e.g arc)
            if (segments.Count != 1)
                return null;
            if (!(segments[0] is LineSegment currentLine))
                return null;

            var chopPositionFromStart = ParsePosition(startChop);
            if (chopPositionFromStart != null)
            {
                var lineLength = currentLine.Direction.Length;
                return lineLength - chopPositionFromStart;
            }

            return null;
        }

        /// <summary>
        /// Returns cut nodes for a profile subtree, if any.
        /// In LogiKal, profile cuts are stored under the profile
        /// element as <c>CUT</c> with optional <c>STARTCUTS</c> / <c>ENDCUTS</c>
        /// vertices.
        /// </summary>
        /// <param name="cutElement">Current cut element.</param>
        /// <param name="profile">Current profile part.</param>
        /// <returns>
        /// A collection of <see cref="Cut"/> that have been identified to cut
        /// start and/or ends of a profile. Empty if no cuts are found.
        /// </returns>
        private static IEnumerable<Cut> ParseProfileCuts(XElement cutElement, ProfilePart profile)
        {
            if (cutElement == null)
                throw new ArgumentNullException(nameof(cutElement));

            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            // We calculate all angle cuts in the profile space.
            var localProfileSystemZ = profile.NormedAxis.System.Pivot.Z;
            // Maps points given in machining space into the profile axis frame; each cut anchor
            // below is multiplied by this matrix.
            var localProfileSystemMatrix = profile.Axis.System.MappingTo();

            // The method is an iterator, so none of this runs, and no parse error appears, until
            // ParseProfile enumerates the cuts.
            var firstAngleAttribute = cutElement.Attributes("LEFT1ANGLE")
                                                .FirstOrDefault();

            if (firstAngleAttribute != null)
            {
                var firstAngle = double.Parse(
                                              firstAngleAttribute.Value,
                                              CultureInfo.InvariantCulture);

                // The start cut rotates the normalized tangent of the first segment at parameter 1
                // to get its plane normal.
                var firstSegmentDirection = profile.NormedAxis.Segments[0]
                                                  .GetTangentAt(1d)
                                                  .Normalized;

                var firstStartCutElement = cutElement.ElementCaseInsensitive("STARTCUTS")
                                                     .ElementsCaseInsensitive("VERTEX")
                                                     .FirstOrDefault();

                // Without a STARTCUTS vertex the whole sequence ends here, so no LEFT2ANGLE end
                // cut is produced either.
                if (firstStartCutElement == null)
                    yield break;

                // This is where the first cut starts in machining space,
                // and we therefore need to change back to profile space.
                var firstSegmentFirstCutStartPointMachiningSpace = ParsePoint(
                                                                             firstStartCutElement,
                                                                             "X",
                                                                             "Y",
                                                                             "Z");

                var firstSegmentFirstCutStartPoint = localProfileSystemMatrix * firstSegmentFirstCutStartPointMachiningSpace;

                // We don't have the positive rotation we like here, so we take the angle instead.
                double firstAngleInUsedCut = firstAngle - 90;

                // The angle minus 90 degrees is converted to radians and applied about local Z.
                // LEFT1ANGLE 90 leaves the tangent unrotated, giving a plane square to the axis;
                // 45 rotates it by -45 degrees (-π/4).
                var firstCutPlaneNormal = firstSegmentDirection *
                                          Matrix3D.RotationMatrix(firstAngleInUsedCut / 180 * Math.PI, localProfileSystemZ);

                // The cut plane passes through the transformed STARTCUTS vertex and uses the
                // rotated normal.
                yield return new Cut(
                                    new Plane(
                                              firstCutPlaneNormal,
                                              firstSegmentFirstCutStartPoint));
            }

            var secondAngleAttribute = cutElement.Attributes("LEFT2ANGLE")
                                                 .FirstOrDefault();
            if (secondAngleAttribute != null)
            {
                var secondAngle =
                    double.Parse(
                                 secondAngleAttribute.Value,
                                 CultureInfo.InvariantCulture);

                // This holds Segments.Count, so the index below minus one picks the last segment;
                // that segment's tangent at parameter 0 drives the end cut.
                var lastSegmentIndex = profile.NormedAxis.Segments.Count;
                var lastSegmentDirection = profile.NormedAxis.Segments[lastSegmentIndex - 1]
                                                 .GetTangentAt(0)
                                                 .Normalized;

                var lastSegmentSecondCutPoint = cutElement.ElementCaseInsensitive("ENDCUTS")
                                                          .ElementsCaseInsensitive("VERTEX")
                                                          .FirstOrDefault();
                // A missing ENDCUTS vertex ends the sequence after the optional start cut.
                if (lastSegmentSecondCutPoint == null)
                    yield break;

                var secondSegmentLastCutStartPointMachiningSpace = ParsePoint(
                                                                              lastSegmentSecondCutPoint,
                                                                              "X",
                                                                              "Y",
                                                                              "Z");

                var secondSegmentLastCutStartPoint = localProfileSystemMatrix * secondSegmentLastCutStartPointMachiningSpace;

                // We don't have the positive rotation we like here, so we take the angle instead.
                var angleInUsedCut = secondAngle - 90;

                // Same conversion as the start cut: LEFT2ANGLE 120 becomes a 30 degree rotation
                // about local Z.
                var lastCutPlaneNormal = lastSegmentDirection *
                                         Matrix3D.RotationMatrix(angleInUsedCut / 180 * Math.PI, localProfileSystemZ);

                yield return new Cut(
                                    new Plane(
                                              lastCutPlaneNormal,
                                              secondSegmentLastCutStartPoint));
            }
        }

        /// <summary>
        /// A Guid.Empty id sends the element to ParseGasket with a newly generated id; any other id
        /// goes to the strict profile parser.
        /// </summary>
        private Node ParseProfile(XElement element)
        {
            var guid = Guid.Parse(XmlUtils.GetAttributeOrThrow(element, "GUID").Value);

            if (guid == Guid.Empty)
            {
                guid = Guid.NewGuid();
                return ParseGasket(element, guid);
            }

            return ParseProfile(element, guid);
        }

        /// <summary>
        /// Strict profile builder. SUPPLIER and NUMBER are required, and the COLOR and AXIS
        /// elements must exist because their attributes are read without a null check.
        /// </summary>
        private Node ParseProfile(XElement element, Guid guid)
        {
            var description = element.Attribute("DESCRIPTION")?.Value ?? string.Empty;

            var supplier = XmlUtils.GetAttributeOrThrow(element, "SUPPLIER").Value;
            var articleNr = XmlUtils.GetAttributeOrThrow(element, "NUMBER").Value;

            var colors = element.ElementCaseInsensitive("COLOR");

            var insideColorText = ParseAttributeStringDefaultEmpty(colors, "DESCRIPTION_INSIDE");
            var outsideColorText = ParseAttributeStringDefaultEmpty(colors, "DESCRIPTION_OUTSIDE");

            var insideColor = ConvertHexStringToColor(colors.Attribute("RGB_INSIDE")?.Value, insideColorText);
            var outsideColor = ConvertHexStringToColor(colors.Attribute("RGB_OUTSIDE")?.Value, outsideColorText);

            // Each side falls back to the other, so a single given colour coats both sides; when
            // neither is set, both stay null.
            insideColor = insideColor ?? outsideColor;
            outsideColor = outsideColor ?? insideColor;

            var axis = ParseAxis(element.ElementCaseInsensitive("AXIS"));
            var matrix = ParseMatrix(element.ElementCaseInsensitive("MATRIX"));
            var articleType = EnumAttributeReader.GetFromAttribute(element.Attribute("ARTICLETYPE"), LogiKalArticleType.Undefined);
            // A missing PROFILEUSETYPE gives Unknown without calling the converter; a present one
            // is converted from its text.
            LogiKalProfileUseType profileUseType = element.Attribute("PROFILEUSETYPE") == null 
                ? LogiKalProfileUseType.Unknown
                : ProfileUseTypeStringConverter.StringToEnum(XmlUtils.GetAttributeOrThrow(element, "PROFILEUSETYPE").Value);

            string blockRef = string.Empty;

            // Without BLOCKREF, blockRef stays empty and the profile gets an empty section set
            // instead of a block lookup.
            if (element.ElementCaseInsensitive("BLOCKREF") != null)
                blockRef = XmlUtils.GetAttributeOrThrow(element.ElementCaseInsensitive("BLOCKREF"), "NAME").Value;

            // Section lookup reads _currentElevation, which is set only while ParseElevation runs.
            var profilePart = ParseSectionsAndBuildProfilePart(supplier, articleNr, blockRef, description, axis, matrix, insideColor, outsideColor, articleType, profileUseType);

            var profileNode = new Node(guid, profilePart);

            // Profile cuts, stored as CUT child
            if (element.ElementCaseInsensitive("CUT") != null)
            {
                var profileCutElement = element.ElementCaseInsensitive("CUT");

                // Each yielded cut becomes its own child node with a random id. The deferred angle
                // and vertex parsing of the iterator actually runs during this enumeration.
                foreach (var cut in ParseProfileCuts(profileCutElement, profilePart))
                {
                    profileNode.Controller.Children
                               .Add(new Node(Guid.NewGuid(), cut));
                }
            }

            // Chop distances read NormedAxis from the built part, so they are set after the part
            // exists; a null result means no chop on that side.
            profilePart.EndChopCutDistanceFromStart = ParseChopPositionFromEnd(element, profilePart, "STARTCHOPCUT");
            profilePart.StartChopCutDistanceFromStart = ParseChopPositionFromEnd(element, profilePart, "ENDCHOPCUT");

            // Machining groups are added after the cuts in the child list; groups with no valid
            // machining never reach this loop.
            if (element.ElementCaseInsensitive("MACHININGS") != null)
            {
                var machiningGroups = ParseProfileMachiningGroups(element.ElementCaseInsensitive("MACHININGS"));
                foreach (var machiningGroup in machiningGroups)
                {
                    profileNode.Controller.Children
                               .Add(new Node(Guid.NewGuid(), machiningGroup));
                }
            }

            return profileNode;
        }

        /// <summary>
        /// Reads every MACHININGGROUP under MACHININGS. Group attributes default to null when
        /// absent, and a group is kept only if at least one of its MACHINING elements parsed to a
        /// supported type.
        /// </summary>
        private static List<MachiningGroup> ParseProfileMachiningGroups(XElement machiningsElement)
        {
            if (machiningsElement == null)
                throw new ArgumentNullException(nameof(machiningsElement));

            var machiningGroups = new List<MachiningGroup>();
            foreach (var groupElement in machiningsElement.ElementsCaseInsensitive("MACHININGGROUP"))
            {
                var group = new MachiningGroup
                {
                    FromMacro = groupElement.ParseAttributeString("FROMMACRO", null),
                    FromSubMacro = groupElement.ParseAttributeString("FROMSUBMACRO", null),
                    MirroredX = groupElement.ParseAttributeString("MIRROREDX", null),
                    Name = groupElement.ParseAttributeString("NAME", null),
                    Type = groupElement.ParseAttributeString("TYPE", null)
                };

                foreach (var machiningXml in groupElement.ElementsCaseInsensitive("MACHINING"))
                {
                    var machining = ParseMachining(machiningXml);
                    if (machining != null)
                        group.Machinings.Add(machining);
                }

                if (group.Machinings.Count != 0)
                    machiningGroups.Add(group);
            }

            return machiningGroups;
        }

        /// <summary>
        /// Returns null for an unsupported TYPE so the caller can drop it. Otherwise optional
        /// attributes override the defaults held by the new Machining.
        /// </summary>
        private static Machining ParseMachining(XElement machiningElement)
        {
            if (machiningElement == null)
                throw new ArgumentNullException(nameof(machiningElement));

            var typeValue = machiningElement.Attribute("TYPE")
                                            ?.Value
                                            .Trim() ?? string.Empty;

            // TYPE must be a single character whose character code is a defined MachiningTypes
            // value; the character itself is cast to the enum. Empty, missing or multi-character
            // values are rejected.
            if (typeValue.Length != 1 ||
                !Enum.IsDefined(
                                typeof(MachiningTypes),
                                (int) typeValue[0]))
            {
                return null;
            }

            var machining = new Machining((MachiningTypes) typeValue[0]);
            // Integer attributes fall back to the value the new Machining already holds when they
            // are absent.
            machining.PriorityGroup = machiningElement.ParseAttributeInteger("PRIOGROUP", machining.PriorityGroup);
            machining.Priority = machiningElement.ParseAttributeInteger("PRIORITY", machining.Priority);
            machining.Id = machiningElement.ParseAttributeInteger("ID", machining.Id);

            var externalIdAttribute = machiningElement.Attribute("EXTERNALID");
            // EXTERNALID and MILLINGBROACH are parsed with int.Parse without a culture argument,
            // unlike the double attributes, which use the invariant culture.
            if (externalIdAttribute != null)
                machining.ExternalId = int.Parse(externalIdAttribute.Value);

            var diameterAttribute = machiningElement.Attribute("DIAMETER");
            if (diameterAttribute != null)
            {
                machining.Diameter = double.Parse(
                                                  diameterAttribute.Value,
                                                  CultureInfo.InvariantCulture);
            }

            var heightAttribute = machiningElement.Attribute("HEIGHT");
            if (heightAttribute != null)
            {
                machining.Height = double.Parse(
                                                heightAttribute.Value,
                                                CultureInfo.InvariantCulture);
            }

            var widthAttribute = machiningElement.Attribute("WIDTH");
            if (widthAttribute != null)
            {
                machining.Width = double.Parse(
                                               widthAttribute.Value,
                                               CultureInfo.InvariantCulture);
            }

            var angleAttribute = machiningElement.Attribute("ANGLE");
            if (angleAttribute != null)
            {
                machining.Angle = double.Parse(
                                               angleAttribute.Value,
                                               CultureInfo.InvariantCulture);
            }

            var cornerRadiusAttribute = machiningElement.Attribute("CORNERRADIUS");
            if (cornerRadiusAttribute != null)
            {
                machining.CornerRadius = double.Parse(
                                                      cornerRadiusAttribute.Value,
                                                      CultureInfo.InvariantCulture);
            }

            var noPostIntrusionAttribute = machiningElement.Attribute("NOPOSTINTRUSION");
            if (noPostIntrusionAttribute != null)
            {
                // Only the exact text "1" sets the flag; "true" or "01" give false.
                machining.NoPostIntrusion =
                    noPostIntrusionAttribute.Value == "1";
            }

            var millingBroachAttribute = machiningElement.Attribute("MILLINGBROACH");
            if (millingBroachAttribute != null)
            {
                machining.MillingBroach = int.Parse(
                                                    millingBroachAttribute.Value);
            }

            // Reads POINT0, POINT1 and onward until the first missing index, so numbering must be
            // contiguous: POINT0, POINT1, POINT3 yields two points and POINT3 is never read.
            var pointCounter = 0;
            XElement additionalPointElement;
            do
            {
                additionalPointElement = machiningElement.ElementCaseInsensitive("POINT" + pointCounter.ToString());
                if (additionalPointElement != null)
                    machining.Points.Add(ParsePoint(additionalPointElement, "X", "Y", "Z"));
                pointCounter++;
            } while (additionalPointElement != null);
            return machining;
        }

        /// <summary>
        /// Lazily yields one PaneInformation per PANE element anywhere below the glass element.
        /// Descendants matches the name exactly, so case matters here, unlike the case-insensitive
        /// lookups elsewhere.
        /// </summary>
        private static IEnumerable<PaneInformation> ParsePanes(XElement element)
        {
            var paneElements = element.Descendants("PANE");
            foreach (var panesElement in paneElements)
            {
                PaneLocation paneLocation;

                // TYPE is trimmed and upper-cased before matching. A missing TYPE or any other
                // text maps to Unknown, which ParseGlassPolygons leaves out of the configured
                // panes.
                switch (panesElement.Attribute("TYPE")?.Value.Trim().ToUpperInvariant())
                {
                    case "INSIDE":
                        paneLocation = PaneLocation.Inside;
                        break;

                    case "MIDDLE":
                        paneLocation = PaneLocation.Center;
                        break;

                    case "OUTSIDE":
                        paneLocation = PaneLocation.Outside;
                        break;

                    default:
                        paneLocation = PaneLocation.Unknown;
                        break;
                }

                // Colour texts are kept raw here and are converted by ConvertHexStringToColor only
                // when a panel pane is built.
                string argbInside = panesElement.Attribute("ARGB_INSIDE")?.Value ?? string.Empty;
                string argbInsideDescription = panesElement.Attribute("ARGB_DESCRIPTION_INSIDE")?.Value ?? string.Empty;
                string argbOutside = panesElement.Attribute("ARGB_OUTSIDE")?.Value ?? string.Empty;
                string argbOutsideDescription = panesElement.Attribute("ARGB_DESCRIPTION_OUTSIDE")?.Value ?? string.Empty;

                yield return new PaneInformation(paneLocation, argbInside, argbInsideDescription, argbOutside, argbOutsideDescription);
            }
        }

        /// <summary>
        /// Builds a glass filling: GUID and ISTRANSPARENT are required, TYPID defaults to None, and
        /// child nodes come from the POLYGONS geometry.
        /// </summary>
        private static Node ParseGlass(XElement element)
        {
            var guid = Guid.Parse(
                                  XmlUtils.GetAttributeOrThrow(element, "GUID")
                                         .Value);

            var isTransparent = XmlUtils.GetAttributeOrThrow(element, "ISTRANSPARENT").Value == "1";

            var fillingType = EnumAttributeReader.GetFromAttribute(element.Attribute("TYPID"), LogiKalFillingType.None);

            // All layer values default to 0 when STRUCTURE or an attribute is missing, and
            // ParseGlassPolygons reads 0 as a layer that is not present.
            ParseGlassStructure(element,
                                out var thickness,
                                out var isStepGlass,
                                out var stepGlassSide,
                                out var insidePaneThickness,
                                out var middlePaneThickness,
                                out var outsidePaneThickness,
                                out var spaceInSideMiddle,
                                out var spaceMiddleOutside);

            // Materialised once so the list can be counted and stored; an empty list is stored as
            // null.
            var paneInformations = ParsePanes(element).ToList();

            var glass = new Glass
            {
                Matrix = ParseMatrix(element.ElementCaseInsensitive("MATRIX")),
                TypeName = ParseAttributeStringDefaultEmpty(element, "TYPNAME"),
                Type = fillingType,
                IsTransparent = isTransparent,
                Name = ParseAttributeStringDefaultEmpty(element, "NAME1"),
                InnerSpecialGlassName = ParseAttributeStringDefaultEmpty(element, "NAME2"),
                OuterSpecialGlassName = ParseAttributeStringDefaultEmpty(element, "NAME3"),
                Category = ParseAttributeStringDefaultEmpty(element, "CATEGORY"),
                Description1 = ParseAttributeStringDefaultEmpty(element, "DESCRIPTION1"),
                Description2 = ParseAttributeStringDefaultEmpty(element, "DESCRIPTION2"),
                InnerPaneType = ParseAttributeStringDefaultEmpty(element, "INNERPANETYPE"),
                MiddlePaneType = ParseAttributeStringDefaultEmpty(element, "MIDDLEPANETYPE"),
                OuterPaneType = ParseAttributeStringDefaultEmpty(element, "OUTERPANETYPE"),
                NameOnElevation = ParseAttributeStringDefaultEmpty(element, "NAMEONPOSITION"),
                Thickness = thickness,
                InsidePaneThickness = insidePaneThickness,
                CenterPaneThickness = middlePaneThickness,
                OutsidePaneThickness = outsidePaneThickness,
                Space1 = spaceInSideMiddle,
                Space2 = spaceMiddleOutside,
                IsStepGlass = isStepGlass,
                StepGlassSide = stepGlassSide,
                PaneInformations = paneInformations.Count > 0 ? paneInformations : null
            };

            var glassNode = new Node(guid, glass);
            // Layer thicknesses are passed from inside to outside: pane, gap, pane, gap, pane.
            ParseGlassPolygons(element, fillingType, glassNode, glass, insidePaneThickness, spaceInSideMiddle, middlePaneThickness, spaceMiddleOutside, outsidePaneThickness);

            return glassNode;
        }

        /// <summary>
        /// Turns the filling's POLYGON paths into child nodes. Paths are consumed in pairs (back
        /// side, front side), one pair per layer, and each pair becomes a GlassPane or, for gaps
        /// and single-parse fillings, a GlassPolygons node.
        /// </summary>
        private static void ParseGlassPolygons(XElement element,
                                               LogiKalFillingType fillingType,
                                               Node glassNode,
                                               Glass glass,
                                               double insidePaneThickness,
                                               double spaceInSideMiddle,
                                               double middlePaneThickness,
                                               double spaceMiddleOutside,
                                               double outsidePaneThickness)
        {
            // A multi-layer build needs a filling type other than IsolatedGlassMono and
            // CurtainWallFilling, plus at least one positive pane thickness.
            var hasMiddlePane = fillingType != LogiKalFillingType.IsolatedGlassMono &&
                                fillingType != LogiKalFillingType.CurtainWallFilling &&
                                (insidePaneThickness > 0 || middlePaneThickness > 0 || outsidePaneThickness > 0);

            var hasPane = fillingType != LogiKalFillingType.IsolatedGlassMono;

            // Single parsing applies to None fillings and to fillings that have a pane but no
            // multi-layer build. A CurtainWallFilling therefore always parses as single, while
            // IsolatedGlassMono never does because it counts as having no pane.
            var parseAsSingle = fillingType == LogiKalFillingType.None
                                || (!hasMiddlePane && hasPane);

            var polygonPaths = element.ElementCaseInsensitive("POLYGONS")
                                      .ElementsCaseInsensitive("POLYGON")
                                      .Select(ParsePanePolygon)
                                      .ToList();

            // Keeps only panes with a known location, sorted by PaneLocation enum value, so their
            // order can be matched to the pane pairs.
            var configuredPanes = (glass.PaneInformations ?? new List<PaneInformation>())
                                  .Where(paneInformation => paneInformation.PaneLocation != PaneLocation.Unknown)
                                  .OrderBy(paneInformation => paneInformation.PaneLocation)
                                  .ToArray();

            // In single mode one dummy pane spans the first and last path, covering the whole
            // build. With fewer than two paths no dummy pane is added.
            if (parseAsSingle && polygonPaths.Count >= 2)
            {
                var firstPolygonPath = polygonPaths[0];
                var lastPolygonPath = polygonPaths[polygonPaths.Count - 1];

                var glassPane = new GlassPane(firstPolygonPath, lastPolygonPath, Material.Glass, null, isDummyPane: true);
                var glassPaneNode = new Node(Guid.NewGuid(), glassPane);

                glassNode.Controller.Children.Add(glassPaneNode);
            }

            // One flag per non-zero layer, in the order inside pane, gap, middle pane, gap,
            // outside pane; true marks a pane. D1=4, Z1=16, D2=4, Z2=0, D3=0 gives [true, false,
            // true] and expects six paths.
            var paneFlags = new List<bool>();
            if (!insidePaneThickness.AlmostEqual(0d, 0.00001))
                paneFlags.Add(true);

            if (!spaceInSideMiddle.AlmostEqual(0d, 0.00001))
                paneFlags.Add(false);

            if (!middlePaneThickness.AlmostEqual(0d, 0.00001))
                paneFlags.Add(true);

            if (!spaceMiddleOutside.AlmostEqual(0d, 0.00001))
                paneFlags.Add(false);

            if (!outsidePaneThickness.AlmostEqual(0d, 0.00001))
                paneFlags.Add(true);

            var isPolygonPathsCountInvalid = paneFlags.Count * 2 != polygonPaths.Count;
            // On a count mismatch the flags are rebuilt from geometry. The distance between the
            // origins of each pair's two paths is matched, within 1e-5, against the layer
            // thicknesses in order, never going back. Thicknesses 4, 16, 4 with four paths whose
            // pair distances are 4 and 4 give [true, true], skipping the 16 gap.
            if (isPolygonPathsCountInvalid)
            {
                paneFlags.Clear();
                var paneLayerThicknesses = new[] { insidePaneThickness, spaceInSideMiddle, middlePaneThickness, spaceMiddleOutside, outsidePaneThickness };
                var paneLayerIndex = 0;
                for (var index = 0; index < polygonPaths.Count; index += 2)
                {
                    var backSide = polygonPaths[index];
                    var frontSide = polygonPaths[index + 1];
                    var paneLayerThickness = (backSide.System.Zero - frontSide.System.Zero).Length;
                    // The walk stops after the fifth layer, or once paneLayerIndex*2 exceeds the
                    // path count plus 2 (four paths allow indices up to 3). A pair with no
                    // matching thickness adds no flag, so the count stays invalid.
                    while (paneLayerIndex * 2 <= polygonPaths.Count + 2 && paneLayerIndex < paneLayerThicknesses.Length)
                    {
                        var isPane = paneLayerIndex % 2 == 0;
                        var paneLayerCandidateThickness = paneLayerThicknesses[paneLayerIndex];
                        paneLayerIndex++;
                        if (paneLayerCandidateThickness.AlmostEqual(paneLayerThickness, 0.00001))
                        {
                            paneFlags.Add(isPane);
                            break;
                        }
                    }
                }
            }

            var isPolygonPathsCountValid = paneFlags.Count * 2 == polygonPaths.Count;
            // A remaining mismatch leaves the filling without pane or gap children; only the dummy
            // pane from single mode, if one was added, remains.
            if (!isPolygonPathsCountValid)
                return;

            var actualConfiguredPaneIndex = 0;
            // Pane information is used only when the number of configured panes equals the number
            // of pane flags. Otherwise every pane gets null information and no legacy colour.
            var useConfiguredPaneInformations = configuredPanes.Length == paneFlags.Count(isPane => isPane);

            for (var index = 0; index < paneFlags.Count; index++)
            {
                var backSide = polygonPaths[index * 2];
                var frontSide = polygonPaths[index * 2 + 1];

                var isPane = paneFlags[index];
                // In single mode every pair, panes included, becomes a GlassPolygons node, since
                // the dummy pane already stands for the glass.
                if (!parseAsSingle && isPane)
                {
                    var paneInformation = useConfiguredPaneInformations
                        ? configuredPanes[actualConfiguredPaneIndex]
                        : null;

                    var paneMaterial = Material.Undefined;
                    SurfaceColor legacyColor = null;

                    if (LogiKalFillingTypeHelper.PanelTypes
                                                .Contains(fillingType))
                    {
                        if (paneInformation != null)
                        {
                            // With more than one configured pane, the first uses its inside colour
                            // and every later one its outside colour; a single configured pane
                            // uses its outside colour.
                            var isInnerPane = actualConfiguredPaneIndex == 0 && configuredPanes.Length > 1;

                            legacyColor = isInnerPane
                                ? ConvertHexStringToColor(paneInformation.ArgbInside, paneInformation.ArgbInsideDescription)
                                : ConvertHexStringToColor(paneInformation.ArgbOutside, paneInformation.ArgbOutsideDescription);
                        }
                    }
                    else
                    {
                        paneMaterial = Material.Glass;
                    }

                    // Advanced for every pane, even when configured information is not used, so it
                    // always equals the number of panes already built.
                    actualConfiguredPaneIndex++;
                    var glassPane = new GlassPane(backSide, frontSide, paneMaterial, legacyColor, false);

                    var glassPaneNode = new Node(Guid.NewGuid(), glassPane);
                    glassNode.Controller.Children.Add(glassPaneNode);
                }
                else
                {
                    var materialPolygon = new GlassPolygons(backSide, frontSide);
                    var materialNode = new Node(Guid.NewGuid(), materialPolygon);

                    glassNode.Controller.Children.Add(materialNode);
                }
            }
        }

        /// <summary>
        /// Builds a path from a POLYGON element. It needs a NORMAL and at least one VERTEX;
        /// vertices with a control point become arcs and the others lines, each relative to the
        /// previous vertex.
        /// </summary>
        private static Path ParsePanePolygon(XElement element)
        {
            var normal = ParseVector(element.ElementCaseInsensitive("NORMAL"), "X", "Y", "Z");

            var vertices = element.Elements()
                                  .Where(xml => xml.Name.LocalName.ToUpper() ==
                                                "VERTEX")
                                  .Select(ParseGlassVertex)
                                  .ToList();

            // This call may remove the first vertex. The returned point is where the path starts,
            // and the remaining vertices are drawn from there.
            var openStartPoint = MakePanePolygonOpen(vertices);

            PivotNormal arcPivotNormal;
            Path polygonSegments;
            Point3D previousVertex;

            // A lone arc vertex is a full circle whose control point lies diametrically opposite:
            // point (0,0,0) with control (10,0,0) puts the center at (5,0,0), radius 5, swept
            // through 2π.
            if (vertices.Count == 1 &&
                vertices[0]
                    .Item2 != null)
            {
                var currentPoint = vertices[0].Item1;
                var currentControlPoint = vertices[0].Item2.Value;

                var createCircleXAxis = (currentControlPoint - openStartPoint) / 2.0;
                var createCircleCenter = openStartPoint + createCircleXAxis;

                var pivot = PivotNormal.FromYz(createCircleCenter - currentPoint, normal);

                return new Path(new CoordinateSystem(vertices[0].Item1, pivot)).Arc(createCircleCenter - openStartPoint, normal, 2 * Math.PI);
            }
            else if (vertices[0]
                         .Item2 != null)
            {
                // When the first arc begins at its own end point, its control point is again read
                // as the opposite point of a diameter. Otherwise the center is the circumcenter of
                // the start point, the control point and the vertex.
                if (vertices[0].Item1.AlmostEqual(openStartPoint, 0.00001))
                {
                    var centerPoint = vertices[0].Item2.Value - openStartPoint;
                    arcPivotNormal = PivotNormal.FromYz(openStartPoint + centerPoint / 2.0 - vertices[0].Item1, normal);
                }
                else
                {
                    var center =
                        GeometryUtils.GetCircumcenter(
                                                      openStartPoint,
                                                      vertices[0].Item2.Value,
                                                      vertices[0].Item1);

                    arcPivotNormal =
                        PivotNormal.FromYz(center - vertices[0].Item1, normal);
                }
            }
            else
            {
                // For a first straight segment, the frame is built from the polygon normal and
                // that segment's direction.
                var directionVector = vertices[0]
                                         .Item1 - openStartPoint;
                arcPivotNormal =
                    PivotNormal.FromZx(normal, directionVector);
            }

            // The path's coordinate system sits at the start point, and segments are appended as
            // offsets from the previous vertex.
            polygonSegments = new Path(
                                       new CoordinateSystem(openStartPoint, arcPivotNormal));

            previousVertex = openStartPoint;
            foreach (var tuple in vertices)
            {
                // Arc gets the end point and the control point as offsets from the previous
                // vertex; Line gets only the end offset.
                if (tuple.Item2 != null)
                    polygonSegments.Arc(tuple.Item1 - previousVertex, tuple.Item2.Value - previousVertex);
                else
                    polygonSegments.Line(tuple.Item1 - previousVertex);

                previousVertex = tuple.Item1;
            }

            return polygonSegments;
        }

        /// <summary>
        /// Picks the start point of a pane outline and trims a duplicated vertex. With fewer than
        /// two vertices the only vertex is the start. If no duplicate is found, the last vertex
        /// starts the path, so drawing to every vertex in turn closes the outline: A, B, C runs
        /// C→A→B→C.
        /// </summary>
        private static Point3D MakePanePolygonOpen(List<(Point3D, Point3D?)> vertices)
        {
            int currentIndex = vertices.Count - 1;
            var openStartPoint = vertices[currentIndex].Item1;

            if (vertices.Count < 2)
                return openStartPoint;

            var reduces = false;
            var firstVertex = vertices.First();
            var lastVertex = vertices.Last();

            // A ring whose first and last points coincide, A, B, C, A, starts at A and loses its
            // first vertex, leaving B, C, A.
            if (firstVertex.Item1.AlmostEqual(lastVertex.Item1, 0.00001))
            {
                reduces = true;
                currentIndex = vertices.Count - 1;
            }
            else
            {
                // Otherwise, an inner vertex equal to the first point makes that point the start
                // and also drops the first vertex: A, B, A, C starts at A and continues B, A, C.
                for (var index = 1; index < vertices.Count - 1; index++)
                {
                    if (vertices[index].Item1.AlmostEqual(firstVertex.Item1, 0.00001))
                    {
                        reduces = true;
                        currentIndex = index;
                        break;
                    }
                }

                if (!reduces)
                {
                    // Otherwise, the last inner vertex equal to the last point selects the vertex
                    // before it as the start, and nothing is removed: A, B, C, B starts at A.
                    for (var index = vertices.Count - 2; index >= 1; index--)
                    {
                        if (vertices[index].Item1.AlmostEqual(lastVertex.Item1, 0.00001))
                        {
                            currentIndex = index - 1;
                            break;
                        }
                    }
                }
            }

            openStartPoint = vertices[currentIndex].Item1;

            // Removal happens after the start point is read, so the chosen index refers to the
            // untrimmed list.
            if (reduces)
                vertices.RemoveAt(0);

            return openStartPoint;
        }

        /// <summary>
        /// Reads STRUCTURE layer data into out values. Each value starts at 0, false or empty and
        /// keeps that value when STRUCTURE or an attribute is missing or cannot be parsed.
        /// </summary>
        private static void ParseGlassStructure(XElement element,
            out double thickness,
            out bool isStepGlass,
            out string stepGlassSide,
            out double insidePaneThickness,
            out double centerPaneThickness,
            out double outsidePaneThickness,
            out double space1,
            out double space2)
        {
            thickness = 0;
            isStepGlass = false;
            stepGlassSide = String.Empty;
            insidePaneThickness = 0;
            centerPaneThickness = 0;
            outsidePaneThickness = 0;
            space1 = 0;
            space2 = 0;

            var structureElement = element.ElementCaseInsensitive("STRUCTURE");
            if (structureElement == null)
                return;

            // TryParse sets the out value to 0 on failure. AllowThousands accepts grouping commas
            // under the invariant culture, so "1,024.5" reads as 1024.5.
            double.TryParse(structureElement.Attribute("THICKNESS")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out thickness);
            // STEPGLASSSIDE is looked at only when STEPGLASS is exactly "1".
            if (structureElement.Attribute("STEPGLASS")?.Value == "1")
            {
                isStepGlass = true;
                var stepGlassSideValue = structureElement.Attribute("STEPGLASSSIDE")?.Value;
                if (stepGlassSideValue != null)
                    stepGlassSide = stepGlassSideValue;
            }

            // D1, Z1, D2, Z2 and D3 are read as inside pane, first space, center pane, second
            // space and outside pane, the layer order that ParseGlassPolygons relies on.
            double.TryParse(structureElement.Attribute("D1")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out insidePaneThickness);
            double.TryParse(structureElement.Attribute("Z1")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out space1);

            double.TryParse(structureElement.Attribute("D2")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out centerPaneThickness);
            double.TryParse(structureElement.Attribute("Z2")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out space2);

            double.TryParse(structureElement.Attribute("D3")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out outsidePaneThickness);
        }

        /// <summary>
        /// Lenient counterpart of the strict profile builder: DESCRIPTION, SUPPLIER, NUMBER,
        /// PROFILEUSETYPE and the BLOCKREF NAME may all be missing, while COLOR and AXIS are read
        /// the same way and must be present.
        /// </summary>
        private Node ParseGasket(XElement element, Guid guid)
        {
            if (guid == Guid.Empty)
                return null;

            var description = element.Attribute("DESCRIPTION")?.Value ?? string.Empty;
            var supplier = element.Attribute("SUPPLIER")?.Value ?? string.Empty;
            var articleNr = element.Attribute("NUMBER")?.Value ?? string.Empty;
            var colors = element.ElementCaseInsensitive("COLOR");

            var insideColorText = ParseAttributeStringDefaultEmpty(colors, "DESCRIPTION_INSIDE");
            var outsideColorText = ParseAttributeStringDefaultEmpty(colors, "DESCRIPTION_OUTSIDE");

            var insideColor = ConvertHexStringToColor(colors.Attribute("RGB_INSIDE")?.Value, insideColorText);
            var outsideColor = ConvertHexStringToColor(colors.Attribute("RGB_OUTSIDE")?.Value, outsideColorText);

            insideColor = insideColor ?? outsideColor;
            outsideColor = outsideColor ?? insideColor;

            var axis = ParseAxis(element.ElementCaseInsensitive("AXIS"));
            var matrix = ParseMatrix(element.ElementCaseInsensitive("MATRIX"));
            var articleType = EnumAttributeReader.GetFromAttribute(element.Attribute("ARTICLETYPE"), LogiKalArticleType.Undefined);
            // The converter receives null when PROFILEUSETYPE is absent, whereas the strict path
            // maps absence to Unknown itself.
            var profileUseType = ProfileUseTypeStringConverter.StringToEnum(element.Attribute("PROFILEUSETYPE")?.Value);

            var blockRef = element.ElementCaseInsensitive("BLOCKREF")?.Attribute("NAME")?.Value ?? string.Empty;

            var profilePart = ParseSectionsAndBuildProfilePart(supplier, articleNr, blockRef, description, axis, matrix, insideColor, outsideColor, articleType, profileUseType);

            return new Node(guid, profilePart);
        }

        /// <summary>
        /// Appends one line to the symbol being built. WIDTH and the VERTICES child with
        /// STARTPOINT, ENDPOINT and VECOUT are required; PATTERN and BACKPATTERN are optional
        /// integers.
        /// </summary>
        private static void ParseInsertionSymbolLine(XElement symbolLineElement, InsertionSymbolBuilder builder)
        {
            var width = float.Parse(
                                    XmlUtils.GetAttributeOrThrow(symbolLineElement, "WIDTH")
                                                     .Value,
                                    CultureInfo.InvariantCulture);

            var vertices = symbolLineElement.Element("VERTICES");

            var startPoint = ParsePoint(
                                        XmlUtils.GetElementOrThrow(vertices, "STARTPOINT"),
                                        "X",
                                        "Y",
                                        "Z");

            var endPoint = ParsePoint(
                                      XmlUtils.GetElementOrThrow(vertices, "ENDPOINT"),
                                      "X",
                                      "Y",
                                      "Z");

            var directionVector = ParseVector(
                                              XmlUtils.GetElementOrThrow(vertices, "VECOUT"),
                                              "X",
                                              "Y",
                                              "Z");

            // Calls follow the builder's line sequence: BeginLine, the line settings, the line
            // normal, its two vertices, then EndLine. Patterns are set only when their attribute
            // exists.
            builder.BeginLine();
            builder.SetLineWidth(width);

            var frontPattern = symbolLineElement.Attribute("PATTERN");
            if (frontPattern != null)
            {
                builder.SetFrontPattern(
                                        int.Parse(
                                                  frontPattern.Value,
                                                  CultureInfo.InvariantCulture));
            }

            var backPattern = symbolLineElement.Attribute("BACKPATTERN");
            if (backPattern != null)
            {
                builder.SetBackPattern(
                                       int.Parse(
                                                 backPattern.Value,
                                                 CultureInfo.InvariantCulture));
            }

            builder.SetLineNormal(directionVector);
            builder.AddLineVertex(startPoint);
            builder.AddLineVertex(endPoint);
            builder.EndLine();
        }

        /// <summary>
        /// The node is keyed by REFGUID, the id the symbol refers to, not an id of its own. VECOUT
        /// gives the symbol normal, and each SYMBOLLINE (exact name) adds one line between
        /// BeginSymbol and EndSymbol.
        /// </summary>
        private static Node ParseInsertionSymbol(XElement element)
        {
            var referenceGuid = Guid.Parse(
                                           XmlUtils.GetAttributeOrThrow(element, "REFGUID")
                                                  .Value);

            var symbolBuilder = new InsertionSymbolBuilder();
            symbolBuilder.BeginSymbol();

            var directionVector = ParseVector(
                                              element.ElementCaseInsensitive("VECOUT"),
                                              "X",
                                              "Y",
                                              "Z");

            symbolBuilder.SetSymbolNormal(directionVector);

            foreach (var symbolLine in element.Elements("SYMBOLLINE"))
            {
                ParseInsertionSymbolLine(symbolLine, symbolBuilder);
            }

            return new Node(referenceGuid, symbolBuilder.EndSymbol());
        }

        /// <summary>
        /// Each HARDWARE child (exact name) becomes a HardwarePart node with its own GUID and
        /// MATRIX; a missing or unknown TYPE falls back to GroupType.Unknown.
        /// </summary>
        private static Node ParseHardwareGroup(XElement element)
        {
            var guid = Guid.Parse(XmlUtils.GetAttributeOrThrow(element, "GUID").Value);
            var type = EnumAttributeReader.GetFromAttribute(element.Attribute("TYPE"), GroupType.Unknown);

            var group = new HardwareGroup(type);
            var groupNode = new Node(guid, group);

            foreach (var hardware in element.Elements("HARDWARE"))
            {
                var hardwareGuid = Guid.Parse(XmlUtils.GetAttributeOrThrow(hardware, "GUID").Value);
                var part = new HardwarePart(ParseHardwareParts(hardware));

                part.Matrix = ParseMatrix(hardware.ElementCaseInsensitive("MATRIX"));

                var hardwarePartNode = new Node(hardwareGuid, part);
                groupNode.Controller.Children.Add(hardwarePartNode);
            }

            return groupNode;
        }

        /// <summary>
        /// Collects one geometry reference per PART under PARTS, keyed by the GEOMETRYREFERENCE
        /// KEY. COLOR is optional, and a missing value or "$00000000" gives a null colour.
        /// </summary>
        private static List<GeometryReference> ParseHardwareParts(XElement element)
        {
            var hardwareParts = new List<GeometryReference>();

            var partsAndColors = element.ElementCaseInsensitive("PARTS")
                                        .ElementsCaseInsensitive("PART");
            foreach (var partAndColor in partsAndColors)
            {
                var color = ConvertHexStringToColor(
                                                    partAndColor.Attribute("COLOR")?.Value,
                                                    string.Empty);

                var elementName = partAndColor
                                 .ElementCaseInsensitive("GEOMETRYREFERENCE")
                                ?.Attribute("KEY")
                                ?.Value;

                // A PART without a GEOMETRYREFERENCE KEY aborts the whole hardware group with this
                // exception.
                if (elementName == null)
                    throw new NullReferenceException("Attribute 'GEOMETRYREFERENCE' was not found.");

                var geometryReference = elementName;

                hardwareParts.Add(new GeometryReference(geometryReference, color));
            }

            return hardwareParts;
        }

        /// <summary>
        /// Wraps the article key, axis, coatings and sections into a ProfilePart. An empty blockRef
        /// gives an empty section container; otherwise sections come from ParseBlock, which needs
        /// _currentElevation, and are completed with a level Five set of boxes.
        /// </summary>
        private ProfilePart ParseSectionsAndBuildProfilePart(
         string supplier,
         string number,
         string blockRef,
         string description,
         Path axis,
         Matrix3D matrix,
         SurfaceColor insideColor,
         SurfaceColor outsideColor,
         LogiKalArticleType articleType,
         LogiKalProfileUseType profileUseType)
        {
            SectionContainer sectionContainer;

            if (string.IsNullOrEmpty(blockRef))
            {
                sectionContainer = new SectionContainer(blockRef, new Dictionary<LogiKalSimplificationLevel, Section>());
            }
            else
            {
                var sections = CreateCompleteSections(ParseBlock(blockRef));
                sectionContainer = new SectionContainer(blockRef, sections);
            }

            var articleKey = new LogiKalArticleKey(supplier, number);
            var profileCoatings = new ProfileCoatings(insideColor, outsideColor, null);

            return new ProfilePart(
                                   articleKey,
                                   axis,
                                   profileCoatings,
                                   sectionContainer)
            {
                Matrix = matrix,
                Description = description,
                ArticleType = articleType,
                ProfileUseType = profileUseType
            };
        }

        /// <summary>
        /// Builds the profile axis in a frame located at ENDPOINT, with a pivot made from VECTOP
        /// and VECOUT. STARTPOINT, ENDPOINT, VECOUT and VECTOP are required, and only ISARC="1"
        /// produces an arc.
        /// </summary>
        private static Path ParseAxis(XElement element)
        {
            var isArcAttribute = element.Attribute("ISARC");
            var isArc = isArcAttribute != null &&
                        isArcAttribute.Value == "1";

            var start = ParsePoint(
                                   element.ElementCaseInsensitive("STARTPOINT"),
                                   "X",
                                   "Y",
                                   "Z");

            var end = ParsePoint(
                                 element.ElementCaseInsensitive("ENDPOINT"),
                                 "X",
                                 "Y",
                                 "Z");

            var vecOut = ParseVector(
                                     element.ElementCaseInsensitive("VECOUT"),
                                     "X",
                                     "Y",
                                     "Z");

            var vecTop = ParseVector(
                                     element.ElementCaseInsensitive("VECTOP"),
                                     "X",
                                     "Y",
                                     "Z");

            var initialPivot = PivotNormal.FromYz(vecTop, vecOut);

            if (isArc)
            {
                var middle = ParsePoint(
                                        element.ElementCaseInsensitive("MIDPOINT"),
                                        "X",
                                        "Y",
                                        "Z");

                // Coinciding start and end points mean a full circle with MIDPOINT opposite the
                // start: start (0,0,0) and middle (0,200,0) give the center (0,100,0) and a 2π
                // sweep.
                if (start.AlmostEqual(end, 0.00001))
                {
                    var createCircleXAxis = (middle - start) / 2.0;
                    var createCircleCenter = start + createCircleXAxis;

                    var pivotNormal = PivotNormal.FromYz(createCircleCenter - end, vecOut);

                    return new Path(new CoordinateSystem(end, pivotNormal)).Arc(createCircleCenter - start, vecOut, 2 * Math.PI);
                }
                else
                {
                    // Otherwise the center is the circumcenter of the three points, and the pivot
                    // is built from the vector from the end point to that center.
                    var centerPoint =
                        GeometryUtils.GetCircumcenter(
                                                      start,
                                                      middle,
                                                      end);

                    var pivotNormal =
                        PivotNormal.FromYz(centerPoint - end, vecOut);

                    return new Path(
                                    new CoordinateSystem(end, pivotNormal)).Arc(
                                                                                start,
                                                                                middle);
                }
            }

            // A straight axis is a single Line call given the start point, on a path rooted at
            // ENDPOINT.
            return new Path(new CoordinateSystem(end, initialPivot))
                  .Line(start);
        }

        /// <summary>
        /// Reads a block outline: first the SX/SY/SZ start point, then each VERTEX (exact name)
        /// with its DW value. Every point is mapped from (x, y, z) to (y, -x, z), so (10, 5, 0)
        /// becomes (5, -10, 0).
        /// </summary>
        private static List<Vertex> ParseBlockVertices(XElement poly)
        {
            // This is the start point from which LogiKal calculates the rotation direction of the arcs.
            var startPointLogiKal = ParsePoint(poly, "SX", "SY", "SZ");
            var startNodeMm = new Vertex
            {
                // We also get the rotation direction right and do not need the switch later
                Point = new Point3D(startPointLogiKal.Y, -startPointLogiKal.X, startPointLogiKal.Z),
                Dw = 0d // this is actually always ignored, as this start node is never a arc.
            };
            var blockVertices = new List<Vertex>() { startNodeMm };
            foreach (var vertexXml in poly.Elements("VERTEX"))
            {
                // Non-LINE vertices require DW; LINE vertices get 0.
                var valuePair = ParsePointArc(vertexXml, "X", "Y", "Z");
                var arcStartPointLogiKal = valuePair.Item1;

                blockVertices.Add(new Vertex
                {
                    Point = new Point3D(arcStartPointLogiKal.Y, -arcStartPointLogiKal.X, arcStartPointLogiKal.Z),
                    Dw = valuePair.Item2
                });
            }

            return blockVertices;
        }

        /// <summary>
        /// Returns the named BLOCK's sections per simplification level, cached by name. BLOCKS is
        /// looked up case-sensitively, and First throws InvalidOperationException when no BLOCK has
        /// that NAME.
        /// </summary>
        private IReadOnlyDictionary<LogiKalSimplificationLevel, Section> ParseBlock(string refName)
        {
            if (_sectionCache.TryGetValue(refName, out var resultSections))
                return resultSections;


            var sectionEntries = new Dictionary<LogiKalSimplificationLevel, Section>();

            var allBlocksElement = _currentElevation.Element("BLOCKS");

            var mainBlock = allBlocksElement.ElementsCaseInsensitive("BLOCK").First(x => x.Attribute("NAME")?.Value == refName);

            // Loop through ALL LOD values from the [LogiKalSimplificationLevel] enum.
            foreach (LogiKalSimplificationLevel currentLod in Enum.GetValues(typeof(LogiKalSimplificationLevel)))
            {
                XElement lodElement = null;
                // Original uses the BLOCK's own POLY elements. Every other level uses the first
                // SIMPLIFIED whose STAGE equals the level's integer value, so a level with integer
                // value 2 matches STAGE="2".
                if (currentLod == LogiKalSimplificationLevel.Original)
                {
                    // we take the mainPoly as Detailed geometry.
                    lodElement = mainBlock;
                }
                else
                {
                    // STAGE is required on each SIMPLIFIED examined before a match; the search
                    // stops at the first match.
                    lodElement = mainBlock.ElementsCaseInsensitive("SIMPLIFIED").FirstOrDefault(xml => int.Parse(XmlUtils.GetAttributeOrThrow(xml, "STAGE").Value) == (int)currentLod);
                }

                // Levels without a matching element are left out of the dictionary rather than
                // stored as empty sections.
                if (lodElement != null)
                {
                    var polySections = new List<Polygon>();
                    var polyElements = lodElement.ElementsCaseInsensitive("POLY");
                    foreach (var polyElement in polyElements)
                    {
                        // Outer Polygon
                        var vertices = ParseBlockVertices(polyElement);

                        // Inner polys
                        var innerPolys = new List<IReadOnlyList<Vertex>>();
                        var innerPolyElements = polyElement.Elements("INNERPOLY");
                        foreach (var innerPolyElement in innerPolyElements)
                        {
                            var innerVertices = ParseBlockVertices(innerPolyElement);
                            innerPolys.Add(innerVertices);
                        }

                        // MATERIAL may be absent, in which case the factory receives null.
                        var material = MaterialFactory.Create(polyElement.Attribute("MATERIAL")?.Value);

                        // Each polygon is its outer outline plus any INNERPOLY holes, all
                        // converted through ParseBlockVertices.
                        polySections.Add(new Polygon(vertices, innerPolys, material));
                    }
                    sectionEntries.Add(currentLod, new Section(polySections));
                }
            }

            // The result is cached even when no level matched, so later references to the same
            // name return the same empty result.
            _sectionCache[refName] = sectionEntries;
            return sectionEntries;
        }

        /// <summary>
        /// Null gives the identity matrix. Otherwise all sixteen M{row}_{column} attributes are
        /// required, and attribute Mr_c goes into row r, column c.
        /// </summary>
        private static Matrix3D ParseMatrix(XElement node)
        {
            var matrix = Matrix3D.IdentityMatrix;

            if (node == null)
                return matrix;

            matrix[0, 0] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M0_0")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[0, 1] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M0_1")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[0, 2] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M0_2")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[0, 3] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M0_3")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[1, 0] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M1_0")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[1, 1] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M1_1")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[1, 2] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M1_2")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[1, 3] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M1_3")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[2, 0] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M2_0")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[2, 1] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M2_1")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[2, 2] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M2_2")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[2, 3] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M2_3")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[3, 0] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M3_0")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[3, 1] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M3_1")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[3, 2] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M3_2")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            matrix[3, 3] = double.Parse(
                                        XmlUtils.GetAttributeOrThrow(node, "M3_3")
                                            .Value,
                                        CultureInfo.InvariantCulture);

            return matrix;
        }

        /// <summary>
        /// The X, Y and Z attribute names can be overridden. Each attribute is required and parsed
        /// with the invariant culture, so "1.5" reads as 1.5 whatever the machine's culture.
        /// </summary>
        private static Vector3D ParseVector(
            XElement node,
            string xTag = "X",
            string yTag = "Y",
            string zTag = "Z")
        {
            return new Vector3D(double.Parse(XmlUtils.GetAttributeOrThrow(node, xTag).Value, CultureInfo.InvariantCulture),
                double.Parse(XmlUtils.GetAttributeOrThrow(node, yTag).Value, CultureInfo.InvariantCulture),
                double.Parse(XmlUtils.GetAttributeOrThrow(node, zTag).Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A vertex carries a control point only when MX, MY and MZ are all present; if any one is
        /// missing, the vertex counts as straight and the others are ignored.
        /// </summary>
        private static (Point3D, Point3D?) ParseGlassVertex(XElement node)
        {
            var point = ParsePoint(node, "X", "Y", "Z");

            var mxAttibute = node.Attribute("MX");
            var myAttibute = node.Attribute("MY");
            var mzAttibute = node.Attribute("MZ");

            if (mxAttibute == null || myAttibute == null || mzAttibute == null)
                return (point, null);

            var controlPoint = new Point3D(
                double.Parse(mxAttibute.Value, CultureInfo.InvariantCulture),
                double.Parse(myAttibute.Value, CultureInfo.InvariantCulture),
                double.Parse(mzAttibute.Value, CultureInfo.InvariantCulture));

            return (point, controlPoint);
        }

        /// <summary>
        /// Same parsing as ParseVector, but the result is a Point3D.
        /// </summary>
        private static Point3D ParsePoint(
            XElement node,
            string xTag = "X",
            string yTag = "Y",
            string zTag = "Z")
        {
            return new Point3D(double.Parse(XmlUtils.GetAttributeOrThrow(node, xTag).Value, CultureInfo.InvariantCulture),
                double.Parse(XmlUtils.GetAttributeOrThrow(node, yTag).Value, CultureInfo.InvariantCulture),
                double.Parse(XmlUtils.GetAttributeOrThrow(node, zTag).Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads a point and its DW value. DW is required unless TYPE is exactly "LINE", so a
        /// vertex without TYPE also needs DW.
        /// </summary>
        private static (Point3D, double) ParsePointArc(
            XElement node,
            string xTag = "X",
            string yTag = "Y",
            string zTag = "Z")
        {
            var point = ParsePoint(node, xTag, yTag, zTag);

            var dw = 0d;
            if (node.Attribute("TYPE")?.Value != "LINE")
                dw = double.Parse(XmlUtils.GetAttributeOrThrow(node, "DW").Value, CultureInfo.InvariantCulture);

            return (point, dw);
        }

        /// <summary>
        /// A missing attribute gives an empty string; the element itself must not be null.
        /// </summary>
        private static string ParseAttributeStringDefaultEmpty(XElement element, string attributeName)
        {
            return element.Attribute(attributeName)?.Value ?? string.Empty;
        }


    }
}
