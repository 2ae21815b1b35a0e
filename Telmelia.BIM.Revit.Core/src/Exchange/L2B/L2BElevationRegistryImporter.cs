/*
 * Reads an XML registry whose root is a Project element and turns each Elevation child of its
 * ElevationList into an ElevationModel bound to the project given at construction. Import is an
 * iterator, so each elevation is parsed only when the caller enumerates to it. A malformed
 * elevation throws at that point, after the earlier ones have already been yielded. For each
 * elevation, emergency symbols and colour groups are read first because cuts, profiles and
 * insertions depend on them; a single pass over the children then fills the remaining properties.
 * Every file path in the XML is resolved against the working directory and checked to stay inside
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.DrawingEntities;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.ElevationModels.WallConnection;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Xml;

namespace Telmelia.BIM.Revit.Core.Exchange.L2B
{
    /// <summary>
    /// Holds only the project reference as instance state; every helper below is static and works
    /// solely on the XML element and working directory it is handed.
    /// </summary>
    public sealed class L2BElevationRegistryImporter : XmlImporter<IEnumerable<ElevationModel>>
    {
        /// <summary>
        /// Shared by every model this importer yields; its ProjectGuid also goes into each model's
        /// ElementOrigin.
        /// </summary>
        private readonly Project _project;

        /// <summary>
        /// Rejects a null project up front, so Import and the models it creates never see a null
        /// project.
        /// </summary>
        public L2BElevationRegistryImporter(Project project)
        {
            _project = project ?? throw new ArgumentNullException(nameof(project));
        }

        /// <summary>
        /// Because this is an iterator, none of its checks run until enumeration starts. The
        /// foreach loops here and in the helpers cast every child node to XmlElement, so a list
        /// that holds any non-element child node in the DOM, such as a comment, raises
        /// InvalidCastException instead of skipping it.
        /// </summary>
        protected override IEnumerable<ElevationModel> Import(System.Xml.XmlElement rootElement, string workingDirectory)
        {
            // Throws when the root is not named Project or has no ElevationList child; this
            // happens on the first MoveNext, not when Import is called.
            rootElement.HasNameOrThrow("Project");

            var elevationListElement = rootElement.GetElementOrThrow("ElevationList");

            foreach (System.Xml.XmlElement elevationElement in elevationListElement)
            {
                // Any child of ElevationList with another name throws, which ends the enumeration
                // after the elevations already yielded.
                elevationElement.HasNameOrThrow("Elevation");

                // The RevitLink element is optional; when present, ImportRevitTypeLink requires
                // its IsLinked and LinkedType children.
                RevitLink? revitLink = null;
                var revitLinkElement = elevationElement["RevitLink"];
                if (revitLinkElement != null)
                {
                    revitLink = ImportRevitTypeLink(revitLinkElement);
                }

                // A RevitLink element is kept only when it reports IsLinked=1; otherwise, or when
                // it is absent, the RevitID attribute becomes mandatory. A positive id gives a
                // linked link with that id, and zero or a negative id gives an unlinked one with
                // id -1. For example, RevitID="512" yields (true, 512) and RevitID="0" yields
                // (false, -1), both with an empty uuid.
                if (revitLink?.IsLinked != true)
                {
                    var id = Convert.ToInt32(elevationElement.GetAttributeOrThrow("RevitID").Value);
                    revitLink = new RevitLink(id > 0, id > 0 ? id : -1, string.Empty);
                }

                // Shape, work plane and category are optional and keep the defaults shown when
                // absent. The integer casts do not validate, so an undefined number becomes an
                // enum value outside the named members, and non-numeric text throws
                // FormatException.
                var shape = ElevationShape.Complex;
                var shapeNode = elevationElement["ElevationShape"];
                if (shapeNode != null)
                {
                    shape = (ElevationShape)int.Parse(shapeNode.InnerText);
                }

                var workPlane = ElevationWorkPlane.TwoDimensional;
                var workPlaneNode = elevationElement["ElevationWorkPlane"];
                if (workPlaneNode != null)
                {
                    workPlane = (ElevationWorkPlane)int.Parse(workPlaneNode.InnerText);
                }

                var category = ElementClassification.Unknown;
                var categoryNode = elevationElement["Category"];
                if (categoryNode != null)
                {
                    category = (ElementClassification)int.Parse(categoryNode.InnerText);
                }

                // ProfMemXml is a required attribute. CombineWithinDirectory throws
                // InvalidDataException when the path resolves outside the working directory, which
                // aborts this elevation and the whole enumeration.
                var elevationModel = new ElevationModel(
                    _project,
                    revitLink,
                    shape,
                    workPlane,
                    category)
                {
                    ProfmemXml = CombineWithinDirectory(
                        workingDirectory,
                        elevationElement.GetAttributeOrThrow("ProfMemXml").Value)
                };

                // These identifiers start empty and are filled by matching children in the loop
                // below, where a repeated element overwrites the earlier value. They are combined
                // into ElementOrigin only after the loop, so the child order does not matter.
                var elementGuid = Guid.Empty;
                var versionGuid = Guid.Empty;
                var previousGuid = Guid.Empty;
                var originGuid = Guid.Empty;
                var eplGuid = Guid.Empty;

                // Symbols must be read before any cut, because SymbolReferences inside cuts and
                // model sections look up their type in this dictionary. Two symbols with the same
                // Id make Dictionary.Add throw ArgumentException.
                var emergencySymbols = new Dictionary<EmergencySymbolType, EmergencySymbolInformation>();
                var symbolsNode = elevationElement["Symbols"];
                if (symbolsNode != null)
                {
                    foreach (var emergencySymbol in GetEmergencySymbols(symbolsNode, workingDirectory))
                    {
                        emergencySymbols.Add(emergencySymbol.EmergencySymbolType, emergencySymbol);
                    }
                }

                // Element colours default to ElementColorGroup.Empty. Window and door groups, when
                // present, are passed through GetColorGroupFallback with the element colours; when
                // absent, they are the element colours themselves. All three must exist before the
                // child loop, because Profiles and Insertions take them as fallbacks.
                var elementColorNode = elevationElement["ElementColor"];
                var elementColors = elementColorNode != null
                    ? ImportElementColorGroup(elementColorNode)
                    : ElementColorGroup.Empty;

                var windowColorNode = elevationElement["WindowColor"];
                var windowColor = windowColorNode != null
                    ? ImportElementColorGroup(windowColorNode).GetColorGroupFallback(elementColors)
                    : elementColors;

                var doorColorNode = elevationElement["DoorColor"];
                var doorColor = doorColorNode != null
                    ? ImportElementColorGroup(doorColorNode).GetColorGroupFallback(elementColors)
                    : elementColors;

                // Cuts come from UserSection first. The Cuts element is consulted only when that
                // produced nothing, so a UserSection with no children still lets Cuts through.
                // AddRange enumerates the deferred ImportCuts sequence here, so any exception it
                // raises surfaces at this point.
                var userSectionNode = elevationElement["UserSection"];
                if (userSectionNode != null)
                {
                    elevationModel.Cuts.AddRange(ImportCuts(userSectionNode, workingDirectory, emergencySymbols));
                }

                if (elevationModel.Cuts.Count == 0)
                {
                    var cutsNode = elevationElement["Cuts"];
                    if (cutsNode != null)
                    {
                        elevationModel.Cuts.AddRange(ImportCuts(cutsNode, workingDirectory, emergencySymbols));
                    }
                }

                // Left at the model's own default when the element is absent.
                var simplyTagNode = elevationElement["SimplyTag"];
                if (simplyTagNode != null)
                {
                    elevationModel.SimplyTag = simplyTagNode.InnerText;
                }

                // The whole Wavefronts element becomes a single Wavefront entry, not one entry per
                // child.
                var wavefrontsNode = elevationElement["Wavefronts"];
                if (wavefrontsNode != null)
                {
                    elevationModel.Wavefronts.Add(ImportWavefront(wavefrontsNode, workingDirectory));
                }

                // Single pass over all children. Names not listed in the switch are ignored. A
                // repeated scalar element overwrites the earlier value, while list-valued elements
                // such as Instances, Profiles or Insertions append on each occurrence.
                foreach (System.Xml.XmlElement node in elevationElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        // elevation exchange information

                        case "Name":
                            elevationModel.Name = node.InnerText;
                            break;

                        case "Guid":
                            // Guid.Parse throws FormatException on malformed text, which stops the
                            // import; the same holds for the three guid cases below.
                            elementGuid = Guid.Parse(node.InnerText);
                            break;

                        case "VersionGuid":
                            versionGuid = Guid.Parse(node.InnerText);
                            break;

                        case "PreviousGuid":
                            previousGuid = Guid.Parse(node.InnerText);
                            break;

                        case "OriginGuid":
                            originGuid = Guid.Parse(node.InnerText);
                            break;

                        case "EplInformation":
                            // An EplInformation block that is not marked as an EPL elevation, or
                            // that lacks EplGuid or EplSelection, is skipped. This leaves both
                            // EplInformation and eplGuid unset. The continue acts like break here
                            // because nothing follows the switch in the loop body.
                            if (!TryImportEplInformation(node, workingDirectory, out var eplInformation))
                            {
                                continue;
                            }

                            // eplGuid is copied out so that ElementOrigin can carry the same guid
                            // as the stored EplInformation.
                            elevationModel.EplInformation = eplInformation;
                            eplGuid = eplInformation.EplGuid;

                            break;

                        case "InstanceComments":
                            // The XML names and the model properties differ here: InstanceComments
                            // feeds BriefDescription and CalculationComments feeds Comment.
                            elevationModel.BriefDescription = node.InnerText;
                            break;

                        case "FamilyName":
                            elevationModel.FamilyName = node.InnerText;
                            break;

                        case "CalculationComments":
                            elevationModel.Comment = node.InnerText;
                            break;

                        case "Instances":
                            // Each instance child needs Guid, Description and RevitLink elements,
                            // or ImportElevationInstance throws; AddRange enumerates the instances
                            // immediately.
                            elevationModel.ElevationInstances.AddRange(
                                ImportElevationInstances(node));
                            break;

                        case "CalculationPrice":
                            // Prices use the invariant culture, so "1234.5" reads as 1234.5
                            // regardless of the machine locale. Empty or non-numeric text throws
                            // FormatException.
                            elevationModel.CalculationPrice = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "OfferPrice":
                            elevationModel.OfferPrice = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        // The element is spelled GlasPrice in the XML but feeds the GlassPrice
                        // property.
                        case "GlasPrice":
                            elevationModel.GlassPrice = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "Currency":
                            elevationModel.Currency = node.InnerText;
                            break;

                        // surface, upr values

                        case "SurfaceTotal":
                            // A value is skipped only when Finished is exactly "0". GetAttribute
                            // returns an empty string for a missing attribute, so a node without
                            // Finished is still read. For example, <UValue
                            // Finished="0">1.3</UValue> leaves UValue untouched, while
                            // <UValue>1.3</UValue> sets it to 1.3. Every surface and U or Psi case
                            // below follows the same rule.
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.SurfaceTotal = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "SurfaceGlass":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.SurfaceGlass = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "SurfacePanel":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.SurfacePanel = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "SurfaceProfile":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.SurfaceProfile = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "SurfaceMissing":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.SurfaceMissing = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "UValue":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.UValue = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        // The XML and model names differ for the U values: UValueProfile feeds
                        // UfValue, UValueGlass feeds UgValue and UValuePanel feeds UpValue.
                        case "UValueProfile":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.UfValue = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "UValueGlass":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.UgValue = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "PsiGlass":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.PsiGlassValue = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "UValuePanel":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.UpValue = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        case "PsiPanel":
                            if (node.GetAttribute("Finished").Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }

                            elevationModel.PsiPanelValue = double.Parse(
                                node.InnerText,
                                CultureInfo.InvariantCulture);
                            break;

                        // dimension information

                        case "SystemType":
                            // The cast to LogiKalMaterialType is unchecked like the other enum
                            // casts, but unlike the enum parses above it passes the invariant
                            // culture.
                            elevationModel.SystemType = (LogiKalMaterialType)int.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "Width":
                            elevationModel.Width = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "Height":
                            elevationModel.Height = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "FrameSize":
                            // Both bounds elements require Outer, Inner and Total children;
                            // ParseElevationBounds throws when one is missing.
                            elevationModel.FrameSize = ParseElevationBounds(node);
                            break;

                        case "ElevationSize":
                            elevationModel.ElevationSize = ParseElevationBounds(node);
                            break;

                        // other information

                        case "Supplier":
                            elevationModel.Supplier = node.InnerText;
                            break;

                        case "SupplierKey":
                            elevationModel.SupplierKey = node.InnerText;
                            break;

                        case "System":
                            elevationModel.System = node.InnerText;
                            break;

                        case "SubSystem":
                            elevationModel.SubSystem = node.InnerText;
                            break;

                        case "Weight":
                            elevationModel.Weight = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "ProfileWeight":
                            elevationModel.ProfileWeight = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "ProfileWeightPercentage":
                            elevationModel.ProfileWeightPercentage = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "FillingWeight":
                            elevationModel.FillingWeight = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "FillingWeightPercentage":
                            elevationModel.FillingWeightPercentage = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            break;

                        case "ThermalVariant":
                            elevationModel.ThermalVariant = node.InnerText;
                            break;

                        case "ThermalVariantKey":
                            // A ThermalVariantKey that is non-numeric or outside 0 to 255 is
                            // silently ignored instead of throwing, unlike the numeric fields
                            // above.
                            if (!byte.TryParse(node.InnerText, out var thermalVariantKey))
                            {
                                break;
                            }

                            elevationModel.ThermalVariantKey = thermalVariantKey;
                            break;

                        case "Drainage":
                            // Every child that ImportDrainage reads is mandatory, and each id must
                            // fit in a byte.
                            elevationModel.Drainage = ImportDrainage(node);
                            break;

                        case "CEData":
                            // ImportCeData returns null for a missing or unknown DataSet, and that
                            // null is assigned as is.
                            elevationModel.CeData = ImportCeData(node);
                            break;

                        case "Profiles":
                            // Top-level profiles default to the BaseProfile article type and use
                            // the element colours as fallback. Profiles inside insertions default
                            // to SashProfile instead.
                            var profiles = ImportProfileArticles(node, LogiKalProfileArticleType.BaseProfile, elementColors);
                            elevationModel.ProfileArticles.AddRange(profiles);
                            break;

                        case "Insertions":
                            var insertions = ImportInsertions(node, windowColor, doorColor);
                            elevationModel.Insertions.AddRange(insertions);
                            break;

                        case "Hardware":
                            // The Articles child is optional. IndexXmlPath, however, is reassigned
                            // whenever Hardware appears, and it becomes null when the Path
                            // attribute is missing, leaves the working directory or names a file
                            // that does not exist.
                            var articlesNode = node["Articles"];
                            if (articlesNode != null)
                            {
                                elevationModel.HardwareArticles.AddRange(ImportHardwareArticles(articlesNode));
                            }

                            elevationModel.IndexXmlPath = ParsePathAttribute(node, workingDirectory);
                            break;

                        case "Wallsection":
                            // Fills the model's existing Wallsection object in place rather than
                            // replacing it, so values not set by the importer keep whatever the
                            // model already held.
                            ImportWallSection(node, elevationModel.Wallsection);
                            break;

                        case "WallsectionProfiles":
                            elevationModel.WallSectionProfiles.AddRange(ImportWallSectionProfiles(node));
                            break;

                        case "PositionDrawing":
                            // Inside and Outside are each optional and fill separate drawing
                            // containers on the model.
                            var inside = node["Inside"];
                            if (inside != null)
                            {
                                ImportElevationDrawings(elevationModel.ElevationInsideDrawings, inside, workingDirectory);
                            }

                            var outside = node["Outside"];
                            if (outside != null)
                            {
                                ImportElevationDrawings(elevationModel.ElevationOutsideDrawings, outside, workingDirectory);
                            }

                            break;

                        case "ModelSection":
                            // Model sections use the same cut reader and symbol dictionary as
                            // Cuts, so their symbol references must also name symbols declared in
                            // Symbols.
                            elevationModel.ModelSections.AddRange(ImportCuts(node, workingDirectory, emergencySymbols));
                            break;
                    }
                }

                // Built after the loop so it reflects the guids from any child position; guid
                // fields whose elements were absent remain Guid.Empty.
                elevationModel.ElementOrigin = new LogiKalElementOrigin(
                    elementGuid,
                    versionGuid,
                    previousGuid,
                    originGuid,
                    eplGuid,
                    _project.ProjectGuid,
                    Guid.Empty);

                // Set explicitly after the loop; no element of the XML affects this flag.
                elevationModel.UValuesApproximated = false;

                yield return elevationModel;
            }
        }

        /// <summary>
        /// Tolerant counterpart of CombineWithinDirectory: it returns null for a missing Path
        /// attribute, a path outside the working directory or a nonexistent file, instead of
        /// throwing. For example, Path="hw\index.xml" under working directory C:\job gives
        /// C:\job\hw\index.xml, but only if that file exists.
        /// </summary>
        private static string? ParsePathAttribute(
            System.Xml.XmlElement hardwareXml,
            string workingDirectory)
        {
            var indexFilePath = hardwareXml.GetAttribute("Path");

            if (string.IsNullOrEmpty(indexFilePath))
            {
                return null;
            }

            // When the attribute holds a rooted path, Path.Combine returns it unchanged, and the
            // containment check below then rejects it unless it lies under the working directory.
            var photoHardwarePath = Path.Combine(workingDirectory, indexFilePath);

            if (!IsWithinDirectory(workingDirectory, photoHardwarePath))
            {
                return null;
            }

            // This is the only path resolution in the importer that requires the file to exist.
            if (!File.Exists(photoHardwarePath))
            {
                return null;
            }

            return photoHardwarePath;
        }

        /// <summary>
        /// Used for paths that must be present: ProfMemXml, preview SVGs and every File entry. It
        /// throws InvalidDataException for a path that escapes the working directory, but does not
        /// check that the file exists.
        /// </summary>
        private static string CombineWithinDirectory(string workingDirectory, string relativePath)
        {
            var combinedPath = Path.Combine(workingDirectory, relativePath);
            if (!IsWithinDirectory(workingDirectory, combinedPath))
            {
                throw new InvalidDataException($"The path '{relativePath}' lies outside of the working directory.");
            }

            return combinedPath;
        }

        /// <summary>
        /// Normalises both paths with Path.GetFullPath before comparing, so ".." segments are
        /// resolved first. For example, with base C:\job, the path C:\job\..\other\a.xml becomes
        /// C:\other\a.xml and is rejected.
        /// </summary>
        private static bool IsWithinDirectory(string workingDirectory, string combinedPath)
        {
            // An empty working directory means the process's current directory. Trailing
            // separators are trimmed so that C:\job\ and C:\job compare as equal.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(workingDirectory) ? Directory.GetCurrentDirectory() : workingDirectory)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(string.IsNullOrEmpty(combinedPath) ? basePath : combinedPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            // Appending a separator before StartsWith stops sibling folders from matching by
            // prefix: C:\jobs\a.svg does not start with C:\job\, so it is rejected. The comparison
            // ignores case, so C:\JOB\a.svg counts as inside.
            return fullPath.Equals(basePath, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// All three sub-bounds are mandatory, and each must carry Width, Height, Maximum and
        /// Minimum.
        /// </summary>
        private static ElevationBounds ParseElevationBounds(System.Xml.XmlElement rootXml)
        {
            var outer = ParseElevationSubBounds(rootXml.GetElementOrThrow("Outer"));
            var inner = ParseElevationSubBounds(rootXml.GetElementOrThrow("Inner"));
            var total = ParseElevationSubBounds(rootXml.GetElementOrThrow("Total"));
            return new ElevationBounds(outer, inner, total);
        }

        /// <summary>
        /// GetAttribute yields an empty string for a missing Width or Height, which makes
        /// double.Parse throw FormatException. Maximum is read before Minimum, but the constructor
        /// takes minimum first.
        /// </summary>
        private static ElevationSubBounds ParseElevationSubBounds(System.Xml.XmlElement rootXml)
        {
            var width = double.Parse(rootXml.GetAttribute("Width"), CultureInfo.InvariantCulture);
            var height = double.Parse(rootXml.GetAttribute("Height"), CultureInfo.InvariantCulture);
            var maximum = ImportPoint(rootXml.GetElementOrThrow("Maximum").GetElementOrThrow("Point"));
            var minimum = ImportPoint(rootXml.GetElementOrThrow("Minimum").GetElementOrThrow("Point"));
            return new ElevationSubBounds(width, height, minimum, maximum);
        }

        /// <summary>
        /// Deferred like the other iterators, so the null check runs only when enumeration starts;
        /// the caller's foreach starts it at once.
        /// </summary>
        private static IEnumerable<EmergencySymbolInformation> GetEmergencySymbols(System.Xml.XmlElement symbolsXml, string workingDirectory)
        {
            if (symbolsXml == null)
            {
                throw new ArgumentNullException(nameof(symbolsXml));
            }

            // Each symbol child contributes one EmergencySymbolInformation. Files elements are
            // collected only when they sit two levels below it, as grandchildren of the symbol
            // element, and drawings found in several of them accumulate.
            foreach (System.Xml.XmlElement childNode in symbolsXml.ChildNodes)
            {
                // Id is required and must be an integer; the cast does not check that it names a
                // defined symbol type.
                var emergencySymbolId = (EmergencySymbolType)int.Parse(childNode.GetAttributeOrThrow("Id").Value);
                var emergencySymbol = new EmergencySymbolInformation(emergencySymbolId);

                foreach (System.Xml.XmlElement subNode in childNode.ChildNodes)
                {
                    foreach (System.Xml.XmlElement element in subNode.ChildNodes)
                    {
                        if (element.Name == "Files")
                        {
                            emergencySymbol.Drawings.AddRange(ImportFiles(element, workingDirectory));
                        }
                    }
                }

                yield return emergencySymbol;
            }
        }

        /// <summary>
        /// Null arguments throw, while content that is not an EPL elevation or is incomplete
        /// returns false. eplInformation is null whenever false is returned.
        /// </summary>
        private static bool TryImportEplInformation(
            System.Xml.XmlElement eplXml,
            string workingDirectory,
            out EplInformation eplInformation)
        {
            eplInformation = null;

            if (eplXml == null)
            {
                throw new ArgumentNullException(nameof(eplXml));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            // A missing IsEplElevation attribute counts as "0"; only the exact value "1" continues
            // the import.
            var isEplElevation = eplXml.Attributes["IsEplElevation"]?.Value ?? "0";
            
            if (!isEplElevation.Equals("1", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            Guid? eplGuid = null;
            IReadOnlyList<FileEntry> fileEntries = null;
            
            foreach (System.Xml.XmlElement node in eplXml.ChildNodes)
            {
                switch (node.Name)
                {
                    case "EplGuid":
                        eplGuid = Guid.Parse(node.InnerText);
                        break;

                    // EplSelection must contain a Files child, or GetElementOrThrow throws out of
                    // this method instead of returning false.
                    case "EplSelection":
                        var filesNode = node.GetElementOrThrow("Files");
                        // ToList runs the path checks here, so a file path that escapes the
                        // working directory throws InvalidDataException rather than returning
                        // false. A repeated EplSelection replaces the earlier list.
                        fileEntries = ImportFiles(filesNode, workingDirectory).ToList();
                        break;
                }
            }

            // Both the guid and the file list must have been seen; either one alone returns false.
            if (eplGuid == null || fileEntries == null)
            {
                return false;
            }

            eplInformation = new EplInformation(eplGuid.Value, fileEntries);

            return true;
        }

        /// <summary>
        /// IsLinked counts as true only for the exact text "1", so "true" or " 1" read as unlinked.
        /// LinkedType with RevitTypeId and RevitTypeUuid is mandatory even when the link is not
        /// marked as linked.
        /// </summary>
        private static RevitLink ImportRevitTypeLink(System.Xml.XmlElement revitLink)
        {
            var isLinked = revitLink.GetElementOrThrow("IsLinked").InnerText == "1";
            var linkedTypeElement = revitLink.GetElementOrThrow("LinkedType");
            var typeId = int.Parse(linkedTypeElement.GetElementOrThrow("RevitTypeId").InnerText);
            var typeUuid = linkedTypeElement.GetElementOrThrow("RevitTypeUuid").InnerText;
            return new RevitLink(isLinked, typeId, typeUuid);
        }

        /// <summary>
        /// Same shape as ImportRevitTypeLink but reads LinkedElement with RevitInstanceId and
        /// RevitInstanceUuid; it is used for instances rather than for the elevation itself.
        /// </summary>
        private static RevitLink ImportRevitElementLink(System.Xml.XmlElement revitLink)
        {
            var isLinked = revitLink.GetElementOrThrow("IsLinked").InnerText == "1";
            var linkedElement = revitLink.GetElementOrThrow("LinkedElement");
            var instanceId = int.Parse(linkedElement.GetElementOrThrow("RevitInstanceId").InnerText);
            var instanceUuid = linkedElement.GetElementOrThrow("RevitInstanceUuid").InnerText;
            return new RevitLink(isLinked, instanceId, instanceUuid);
        }

        /// <summary>
        /// Deferred: the null check and each instance parse run only as the caller enumerates,
        /// which AddRange in Import does immediately.
        /// </summary>
        private static IEnumerable<ElevationInstance> ImportElevationInstances(System.Xml.XmlElement elevationInstancesXml)
        {
            if (elevationInstancesXml == null)
            {
                throw new ArgumentNullException(nameof(elevationInstancesXml));
            }

            foreach (System.Xml.XmlElement elevationInstanceXml in elevationInstancesXml.ChildNodes)
            {
                yield return ImportElevationInstance(elevationInstanceXml);
            }
        }

        private static ElevationInstance ImportElevationInstance(System.Xml.XmlElement elevationInstanceXml)
        {
            if (elevationInstanceXml == null)
            {
                throw new ArgumentNullException(nameof(elevationInstanceXml));
            }

            // Guid and Description are mandatory; LocationInObject, AssignedFabricationLotName and
            // SimplyTag fall back to empty strings when absent.
            var elevationInstanceId = Guid.Parse(elevationInstanceXml.GetElementOrThrow("Guid").InnerText);
            var briefDescription = elevationInstanceXml.GetElementOrThrow("Description").InnerText;
            var locationInObject = string.Empty;
            var locationInObjectNode = elevationInstanceXml["LocationInObject"];
            if (locationInObjectNode != null)
            {
                locationInObject = locationInObjectNode.InnerText;
            }

            var assignedFabricationLotName = string.Empty;
            var assignedFabricationLotNameNode = elevationInstanceXml["AssignedFabricationLotName"];
            if (assignedFabricationLotNameNode != null)
            {
                assignedFabricationLotName = assignedFabricationLotNameNode.InnerText;
            }

            // The instance's RevitLink element is required here, unlike the elevation-level one.
            var revitLink =
                ImportRevitElementLink(elevationInstanceXml.GetElementOrThrow("RevitLink"));

            var simplyTag = string.Empty;
            var simplyTagNode = elevationInstanceXml["SimplyTag"];
            if (simplyTagNode != null)
            {
                simplyTag = simplyTagNode.InnerText;
            }

            return new ElevationInstance(
                revitLink,
                elevationInstanceId,
                briefDescription,
                locationInObject,
                assignedFabricationLotName,
                simplyTag);
        }

        /// <summary>
        /// Fills an existing container instead of returning a new one, so the model's inside and
        /// outside drawing objects are reused.
        /// </summary>
        private static void ImportElevationDrawings(
            ElevationDrawings elevationDrawings,
            System.Xml.XmlElement elevationDrawingsXml,
            string workingDirectory)
        {
            if (elevationDrawings == null)
            {
                throw new ArgumentNullException(nameof(elevationDrawings));
            }

            if (elevationDrawingsXml == null)
            {
                throw new ArgumentNullException(nameof(elevationDrawingsXml));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            // The name PositionDrawing is used twice: as an attribute it holds the preview SVG
            // path, and as a child element it holds the position drawings read below. The
            // attribute path must stay inside the working directory, or the import throws.
            var svgPreviewDrawingName = elevationDrawingsXml.Attributes["PositionDrawing"];
            if (svgPreviewDrawingName != null)
            {
                var previewSvgFilePath = CombineWithinDirectory(workingDirectory, svgPreviewDrawingName.Value);
                elevationDrawings.PreviewSvg = new FileEntry("SVG", previewSvgFilePath);
            }

            var positionDrawingElement = elevationDrawingsXml["PositionDrawing"];
            if (positionDrawingElement != null)
            {
                ImportElevationDrawing(
                    positionDrawingElement,
                    elevationDrawings.PositionDrawings,
                    workingDirectory);
            }

            var technicalDrawingElement = elevationDrawingsXml["TechnicalDrawing"];
            if (technicalDrawingElement != null)
            {
                ImportElevationDrawing(
                    technicalDrawingElement,
                    elevationDrawings.TechnicalDrawings,
                    workingDirectory);
            }
        }

        /// <summary>
        /// Only Origin and Files children are read; others are ignored. Repeated Files elements
        /// accumulate, and a repeated Origin overwrites the earlier one.
        /// </summary>
        private static void ImportElevationDrawing(
            System.Xml.XmlElement elevationDrawingElement,
            ElevationDrawing elevationDrawing,
            string workingDirectory)
        {
            foreach (System.Xml.XmlElement node in elevationDrawingElement.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Origin":
                        elevationDrawing.Origin = ImportPoint(node.GetElementOrThrow("Point"));
                        break;

                    case "Files":
                        elevationDrawing.Drawings.AddRange(ImportFiles(node, workingDirectory));
                        break;
                }
            }
        }

        /// <summary>
        /// Matching is case-sensitive, so "inside" maps to Unknown rather than Inside.
        /// </summary>
        private static ViewPerspective ViewPerspectiveFromString(string viewPerspective)
        {
            if (viewPerspective == null)
            {
                throw new ArgumentNullException(nameof(viewPerspective));
            }

            switch (viewPerspective)
            {
                case "Inside":
                    return ViewPerspective.Inside;

                case "Outside":
                    return ViewPerspective.Outside;

                default:
                    return ViewPerspective.Unknown;
            }
        }

        /// <summary>
        /// Case-sensitive like ViewPerspectiveFromString; any value other than Horizontal or
        /// Vertical yields Unknown instead of throwing.
        /// </summary>
        private static CutOrientation CutOrientationFromString(string orientation)
        {
            if (orientation == null)
            {
                throw new ArgumentNullException(nameof(orientation));
            }

            switch (orientation)
            {
                case "Horizontal":
                    return CutOrientation.Horizontal;

                case "Vertical":
                    return CutOrientation.Vertical;

                default:
                    return CutOrientation.Unknown;
            }
        }

        /// <summary>
        /// Deferred iterator; each child of Insertions becomes one Insertion, and AddRange in
        /// Import consumes the sequence straight away.
        /// </summary>
        private static IEnumerable<Insertion> ImportInsertions(
            System.Xml.XmlElement insertionsXml,
            ElementColorGroup fallbackColorWindow,
            ElementColorGroup fallbackColorDoor)
        {
            if (insertionsXml == null)
            {
                throw new ArgumentNullException(nameof(insertionsXml));
            }

            foreach (System.Xml.XmlElement insertionXml in insertionsXml.ChildNodes)
            {
                yield return ImportInsertion(insertionXml, fallbackColorWindow, fallbackColorDoor);
            }
        }

        private static Insertion ImportInsertion(
            System.Xml.XmlElement insertionXml,
            ElementColorGroup fallbackColorWindow,
            ElementColorGroup fallbackColorDoor)
        {
            if (insertionXml == null)
            {
                throw new ArgumentNullException(nameof(insertionXml));
            }

            ElementColorGroup colors;
            var colorNode = insertionXml["ElementColor"];
            // An insertion's own ElementColor is optional. When present it goes through
            // GetColorGroupFallback with the window group; otherwise the window group is used as
            // is.
            colors = colorNode != null ? ImportElementColorGroup(colorNode).GetColorGroupFallback(fallbackColorWindow) : fallbackColorWindow;

            // INFO: Fillings may not include a FillingType definition since that is not required for legacy versions

            var fillings = new List<Filling>();
            var profiles = new List<ProfileArticle>();
            // Only Profiles and Fillings children are read. Repeated occurrences accumulate into
            // the local lists, which are then copied into a fresh Insertion.
            foreach (System.Xml.XmlElement node in insertionXml.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Profiles":
                        // Profiles inside an insertion default to the SashProfile article type
                        // unless they carry their own ArticleType.
                        var inProfiles = ImportProfileArticles(node, LogiKalProfileArticleType.SashProfile, colors);
                        profiles.AddRange(inProfiles);
                        break;

                    case "Fillings":
                        fillings.AddRange(ImportFillings(node));
                        break;
                }
            }

            var insertion = new Insertion();
            insertion.Fillings.AddRange(fillings);
            insertion.ProfileArticles.AddRange(profiles);
            return insertion;
        }

        /// <summary>
        /// Deferred iterator over the Fillings children; each child must contain a Glass element.
        /// </summary>
        private static IEnumerable<Filling> ImportFillings(System.Xml.XmlElement fillingsXml)
        {
            if (fillingsXml == null)
            {
                throw new ArgumentNullException(nameof(fillingsXml));
            }

            foreach (System.Xml.XmlElement fillingXml in fillingsXml.ChildNodes)
            {
                yield return ImportFilling(fillingXml);
            }
        }

        private static Filling ImportFilling(System.Xml.XmlElement fillingXml)
        {
            if (fillingXml == null)
            {
                throw new ArgumentNullException(nameof(fillingXml));
            }
            
            // Description is optional and becomes an empty string when absent; the Glass element
            // is mandatory.
            var fillingType = ImportFillingType(fillingXml);
            var description = fillingXml["Description"]?.InnerText ?? string.Empty;

            var panes = new List<int>();
            var spacers = new List<int>();
            var glassElement = fillingXml.GetElementOrThrow("Glass");
            // Pane and Spacer values that are not integers are silently dropped: "12" is kept and
            // "abc" is skipped. Other children of Glass are ignored.
            foreach (System.Xml.XmlElement node in glassElement.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Pane":
                        if (!int.TryParse(node.InnerText, out var threadId))
                        {
                            break;
                        }

                        panes.Add(threadId);
                        break;

                    case "Spacer":
                        if (int.TryParse(node.InnerText, out var cellId))
                        {
                            spacers.Add(cellId);
                        }

                        break;
                }
            }
            
            return new Filling(fillingType, panes, spacers, description);
        }

        /// <summary>
        /// A missing FillingType element is treated as LogiKalFillingType.None. The glass set is
        /// checked first, so a value in both sets maps to Glass, and a value in neither maps to
        /// Unknown.
        /// </summary>
        private static FillingType ImportFillingType(System.Xml.XmlElement fillingXml)
        {
            if (fillingXml == null)
            {
                throw new ArgumentNullException(nameof(fillingXml));
            }

            var fillingTypeValue = LogiKalFillingType.None;
            var fillingTypeElement = fillingXml["FillingType"];
            if (fillingTypeElement != null)
            {
                fillingTypeValue = (LogiKalFillingType)int.Parse(fillingTypeElement.InnerText);
            }

            if (LogiKalFillingTypeHelper.GlassTypes.Contains(fillingTypeValue))
            {
                return FillingType.Glass;
            }

            if (LogiKalFillingTypeHelper.PanelTypes.Contains(fillingTypeValue))
            {
                return FillingType.Panel;
            }

            return FillingType.Unknown;
        }

        /// <summary>
        /// Deferred iterator; the default article type and fallback colours apply to every child.
        /// </summary>
        private static IEnumerable<ProfileArticle> ImportProfileArticles(
            System.Xml.XmlElement profileArticlesXml,
            LogiKalProfileArticleType profileArticleTypeDefault,
            ElementColorGroup fallbackColor)
        {
            if (profileArticlesXml == null)
            {
                throw new ArgumentNullException(nameof(profileArticlesXml));
            }

            foreach (System.Xml.XmlElement profileArticleXml in profileArticlesXml.ChildNodes)
            {
                yield return ImportProfileArticle(profileArticleXml, profileArticleTypeDefault, fallbackColor);
            }
        }

        private static ProfileArticle ImportProfileArticle(
            System.Xml.XmlElement profileArticleXml,
            LogiKalProfileArticleType profileArticleTypeDefault,
            ElementColorGroup fallbackColor)
        {
            if (profileArticleXml == null)
            {
                throw new ArgumentNullException(nameof(profileArticleXml));
            }

            // ArticleKey, SupplierKey, Supplier, Description and ElementColor are all mandatory
            // here, unlike on insertions where ElementColor is optional.
            var articleKey = profileArticleXml.GetElementOrThrow("ArticleKey").InnerText;
            var supplierKey = profileArticleXml.GetElementOrThrow("SupplierKey").InnerText;
            var supplier = profileArticleXml.GetElementOrThrow("Supplier").InnerText;
            var description = profileArticleXml.GetElementOrThrow("Description").InnerText;
            var profileArticleType = profileArticleTypeDefault;
            // An ArticleType element overrides the caller's default, using an unchecked integer
            // cast.
            var profileArticleTypeElement = profileArticleXml["ArticleType"];
            if (profileArticleTypeElement != null)
            {
                profileArticleType = (LogiKalProfileArticleType)int.Parse(profileArticleTypeElement.InnerText);
            }

            var colors = ImportElementColorGroup(profileArticleXml.GetElementOrThrow("ElementColor")).GetColorGroupFallback(fallbackColor);
            return new ProfileArticle(
                supplierKey,
                supplier,
                articleKey,
                description,
                1,
                profileArticleType,
                colors);
        }

        /// <summary>
        /// Deferred iterator over Articles; each child must be a complete hardware article.
        /// </summary>
        private static IEnumerable<HardwareArticle> ImportHardwareArticles(System.Xml.XmlElement hardwareArticlesXml)
        {
            if (hardwareArticlesXml == null)
            {
                throw new ArgumentNullException(nameof(hardwareArticlesXml));
            }

            foreach (System.Xml.XmlElement hardwareArticleXml in hardwareArticlesXml.ChildNodes)
            {
                yield return ImportHardwareArticle(hardwareArticleXml);
            }
        }

        private static HardwareArticle ImportHardwareArticle(System.Xml.XmlElement hardwareArticleXml)
        {
            if (hardwareArticleXml == null)
            {
                throw new ArgumentNullException(nameof(hardwareArticleXml));
            }

            // All five elements are mandatory. Convert.ToInt32 throws FormatException when
            // Quantity is not an integer.
            var supplierKey = hardwareArticleXml.GetElementOrThrow("SupplierKey").InnerText;
            var supplier = hardwareArticleXml.GetElementOrThrow("Supplier").InnerText;
            var articleKey = hardwareArticleXml.GetElementOrThrow("ArticleKey").InnerText;
            var articleDescription = hardwareArticleXml.GetElementOrThrow("ArticleDescription").InnerText;
            var quantity = Convert.ToInt32(hardwareArticleXml.GetElementOrThrow("Quantity").InnerText);
            return new HardwareArticle(supplierKey, supplier, articleKey, articleDescription, quantity);
        }

        /// <summary>
        /// Each child of Wavefronts must carry a Guid attribute and a Files element. With no
        /// children, the result holds an empty file list and new Guid(), which equals Guid.Empty.
        /// </summary>
        private static Wavefront ImportWavefront(
            System.Xml.XmlElement wavefrontsElement,
            string workingDirectory)
        {
            var files = new List<FileEntry>();
            var wavefrontGuid = new Guid();

            foreach (System.Xml.XmlElement element in wavefrontsElement.ChildNodes)
            {
                wavefrontGuid = Guid.Parse(
                    element.GetAttributeOrThrow("Guid").Value);

                files = ImportFiles(element.GetElementOrThrow("Files"), workingDirectory).ToList();
            }

            return new Wavefront(files, wavefrontGuid);
        }

        /// <summary>
        /// Deferred: both null checks run only when enumeration begins, not when ImportCuts is
        /// called.
        /// </summary>
        private static IEnumerable<CrossSectionInformation> ImportCuts(
            System.Xml.XmlElement cutsXml,
            string workingDirectory,
            IReadOnlyDictionary<EmergencySymbolType, EmergencySymbolInformation> emergencySymbols)
        {
            if (cutsXml == null)
            {
                throw new ArgumentNullException(nameof(cutsXml));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            foreach (System.Xml.XmlElement cut in cutsXml.ChildNodes)
            {
                yield return ImportCut(cut, workingDirectory, emergencySymbols);
            }
        }

        /// <summary>
        /// Reads one cut element: the attributes first, then the recognised children in document
        /// order.
        /// </summary>
        private static CrossSectionInformation ImportCut(
            System.Xml.XmlElement cutsXml,
            string workingDirectory,
            IReadOnlyDictionary<EmergencySymbolType, EmergencySymbolInformation> emergencySymbols)
        {
            if (cutsXml == null)
            {
                throw new ArgumentNullException(nameof(cutsXml));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            var cutInformation = new CrossSectionInformation();

            // Orientation is mandatory; an unrecognised value still becomes CutOrientation.Unknown
            // rather than throwing.
            var orientationAttribute = cutsXml.GetAttributeOrThrow("Orientation").Value;
            cutInformation.Orientation = CutOrientationFromString(orientationAttribute);

            // A missing View is treated as Outside. A missing CompleteGlazing counts as complete,
            // and any value other than "0", such as "2", also counts as complete.
            var viewAttribute = cutsXml.Attributes["View"]?.Value ?? "Outside";
            cutInformation.ViewPerspective = ViewPerspectiveFromString(viewAttribute);

            var completeGlazingAttribute = cutsXml.Attributes["CompleteGlazing"]?.Value ?? "1";
            cutInformation.CompleteGlazing = !completeGlazingAttribute.Equals("0", StringComparison.OrdinalIgnoreCase);

            foreach (System.Xml.XmlElement xmlElement in cutsXml.ChildNodes)
            {
                switch (xmlElement.Name)
                {
                    case "Origin":
                        cutInformation.Origin = ImportPoint(xmlElement.GetElementOrThrow("Point"));
                        break;

                    case "Files":
                        cutInformation.Drawings.AddRange(ImportFiles(xmlElement, workingDirectory));
                        break;

                    // The cutting line takes an optional Origin and a Coordinates list. Only Point
                    // children of Coordinates become points, in document order.
                    case "CuttingLine":
                        foreach (System.Xml.XmlElement cuttingLineXmlElement in xmlElement.ChildNodes)
                        {
                            switch (cuttingLineXmlElement.Name)
                            {
                                case "Origin":
                                    cutInformation.CuttingLine.Origin =
                                        ImportPoint(cuttingLineXmlElement.GetElementOrThrow("Point"));
                                    break;

                                case "Coordinates":
                                    foreach (System.Xml.XmlElement coordinatesXmlElement in cuttingLineXmlElement.ChildNodes)
                                    {
                                        if (coordinatesXmlElement.Name == "Point")
                                        {
                                            var point = ImportPoint(coordinatesXmlElement);
                                            cutInformation.CuttingLine.Points.Add(point);
                                        }
                                    }

                                    break;
                            }
                        }

                        break;

                    case "CuttingLineDrawing":
                        foreach (System.Xml.XmlElement cuttingLineDrawingXmlElement in xmlElement.ChildNodes)
                        {
                            switch (cuttingLineDrawingXmlElement.Name)
                            {
                                case "Origin":
                                    cutInformation.CuttingLineDrawing.Origin =
                                        ImportPoint(cuttingLineDrawingXmlElement.GetElementOrThrow("Point"));
                                    break;

                                case "Files":
                                    cutInformation.CuttingLineDrawing.Drawings.AddRange(
                                        ImportFiles(cuttingLineDrawingXmlElement, workingDirectory));
                                    break;
                            }
                        }

                        break;

                    // The element names differ: this one uses Indicator, while the window
                    // counterpart below is matched as WindowOpeningIndicationSymbolDrawings, so
                    // both spellings must match the XML exactly.
                    case "DoorOpeningIndicatorSymbolDrawings":
                        foreach (System.Xml.XmlElement doorSymbolXmlElement in xmlElement.ChildNodes)
                        {
                            switch (doorSymbolXmlElement.Name)
                            {
                                case "Origin":
                                    cutInformation.DoorOpeningIndicatorSymbol.Origin =
                                        ImportPoint(doorSymbolXmlElement.GetElementOrThrow("Point"));
                                    break;

                                case "Files":
                                    cutInformation.DoorOpeningIndicatorSymbol.Drawings.AddRange(
                                        ImportFiles(doorSymbolXmlElement, workingDirectory));
                                    break;

                                // The CADDrawing element itself is handed over; ReadFromXml looks
                                // for CADArray and Entities beneath it.
                                case "CADDrawing":
                                    ReadFromXml(doorSymbolXmlElement, cutInformation.DoorOpeningIndicatorSymbol.DrawingEntities);
                                    break;
                            }
                        }

                        break;

                    case "WindowOpeningIndicationSymbolDrawings":
                        foreach (System.Xml.XmlElement windowXmlElement in xmlElement.ChildNodes)
                        {
                            switch (windowXmlElement.Name)
                            {
                                case "Origin":
                                    cutInformation.WindowOpeningIndicatorSymbol.Origin =
                                        ImportPoint(windowXmlElement.GetElementOrThrow("Point"));
                                    break;

                                case "Files":
                                    cutInformation.WindowOpeningIndicatorSymbol.Drawings.AddRange(
                                        ImportFiles(windowXmlElement, workingDirectory));
                                    break;

                                case "CADDrawing":
                                    ReadFromXml(windowXmlElement, cutInformation.WindowOpeningIndicatorSymbol.DrawingEntities);
                                    break;
                            }
                        }

                        break;

                    // Each reference is resolved against the symbols read from the elevation's
                    // Symbols element; a SymbolId that is not declared there throws
                    // KeyNotFoundException.
                    case "SymbolReferences":
                        cutInformation.SymbolReferences.AddRange(
                            GetEmergencySymbolReferences(xmlElement, emergencySymbols));
                        break;
                }
            }

            return cutInformation;
        }

        /// <summary>
        /// Null-tolerant by design of the ?. chain: when CADArray or its Entities child is missing,
        /// the container is left unchanged. Once Entities exists, all four bound attributes are
        /// required.
        /// </summary>
        private static void ReadFromXml(
            System.Xml.XmlNode cadDrawingXml,
            DrawingEntityContainer drawingEntityContainer)
        {
            var cadArrayNode = cadDrawingXml?["CADArray"];
            var entityNodes = cadArrayNode?["Entities"]?.ChildNodes;

            if (entityNodes == null)
            {
                return;
            }

            drawingEntityContainer.MinX = double.Parse(
                cadArrayNode.GetAttributeOrThrow("MinX").Value,
                CultureInfo.InvariantCulture);
            drawingEntityContainer.MinY = double.Parse(
                cadArrayNode.GetAttributeOrThrow("MinY").Value,
                CultureInfo.InvariantCulture);
            drawingEntityContainer.MaxX = double.Parse(
                cadArrayNode.GetAttributeOrThrow("MaxX").Value,
                CultureInfo.InvariantCulture);
            drawingEntityContainer.MaxY = double.Parse(
                cadArrayNode.GetAttributeOrThrow("MaxY").Value,
                CultureInfo.InvariantCulture);

            // Each entity node is cast to XmlElement, and names that CreateEntity does not know
            // come back as null and are skipped.
            foreach (var entityNode in entityNodes)
            {
                var drawingEntity = CreateEntity((System.Xml.XmlElement)entityNode);

                if (drawingEntity != null)
                {
                    drawingEntityContainer.Add(drawingEntity);
                }
            }
        }

        /// <summary>
        /// Line needs P0 and P1 points, and Arc additionally needs an Angle element. Any other
        /// entity name returns null rather than throwing.
        /// </summary>
        private static DrawingEntity CreateEntity(System.Xml.XmlElement entityXml)
        {
            if (entityXml == null)
            {
                throw new ArgumentNullException(nameof(entityXml));
            }

            switch (entityXml.Name)
            {
                case "Line":
                    var lineP0 = ImportPoint(
                        entityXml.GetElementOrThrow("P0").GetElementOrThrow("Point"));
                    var lineP1 = ImportPoint(
                        entityXml.GetElementOrThrow("P1").GetElementOrThrow("Point"));
                    return new LineEntity(lineP0, lineP1);

                case "Arc":
                    var arcP0 = ImportPoint(
                        entityXml.GetElementOrThrow("P0").GetElementOrThrow("Point"));
                    var arcP1 = ImportPoint(
                        entityXml.GetElementOrThrow("P1").GetElementOrThrow("Point"));
                    var angle = double.Parse(
                        entityXml.GetElementOrThrow("Angle").InnerText, CultureInfo.InvariantCulture);
                    return new ArcEntity(arcP0, arcP1, angle);
            }

            return null;
        }

        /// <summary>
        /// Only SymbolReference children are read. SymbolId, Height, Width and Rotation attributes
        /// are mandatory, while Origin is optional and defaults to Location.Zero.
        /// </summary>
        private static IEnumerable<EmergencySymbolReference> GetEmergencySymbolReferences(
            System.Xml.XmlElement rootXml,
            IReadOnlyDictionary<EmergencySymbolType, EmergencySymbolInformation> emergencySymbols)
        {
            foreach (System.Xml.XmlElement node in rootXml.ChildNodes)
            {
                if (node.Name == "SymbolReference")
                {
                    var symbolId = (EmergencySymbolType)int.Parse(
                        node.GetAttributeOrThrow("SymbolId").Value);

                    var height = double.Parse(
                        node.GetAttributeOrThrow("Height").Value,
                        CultureInfo.InvariantCulture);

                    var width = double.Parse(
                        node.GetAttributeOrThrow("Width").Value,
                        CultureInfo.InvariantCulture);

                    var rotation = double.Parse(
                        node.GetAttributeOrThrow("Rotation").Value,
                        CultureInfo.InvariantCulture);

                    var origin = Location.Zero;

                    foreach (System.Xml.XmlElement element in node.ChildNodes)
                    {
                        if (element.Name == "Origin")
                        {
                            origin = ImportPoint(element.GetElementOrThrow("Point"));
                        }
                    }

                    // The indexer throws KeyNotFoundException when the id was not declared in the
                    // elevation's Symbols element. Note that the constructor takes width before
                    // height.
                    yield return new EmergencySymbolReference(emergencySymbols[symbolId], origin, width, height, rotation);
                }
            }
        }

        /// <summary>
        /// DataSet chooses the reader: 0 reads curtain-wall data and 1 reads window and door data.
        /// A missing, non-numeric or other value returns null.
        /// </summary>
        private static CeData ImportCeData(System.Xml.XmlElement ceDataXml)
        {
            var dataSetAttribute = ceDataXml.GetAttribute("DataSet");

            if (!int.TryParse(dataSetAttribute, out var dataSetInt))
            {
                return null;
            }

            switch (dataSetInt)
            {
                case 0:
                    return ImportCeCurtainWallData(ceDataXml);

                case 1:
                    return ImportCeWindowDoorData(ceDataXml);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Every field is optional and becomes an empty string when its element is missing. Nested
        /// values follow paths such as WindLoadResistances/A/Type, and any missing step along the
        /// path yields an empty string.
        /// </summary>
        private static CeWindowDoorData ImportCeWindowDoorData(System.Xml.XmlElement ceDataXml)
        {
            if (ceDataXml == null)
            {
                throw new ArgumentNullException(nameof(ceDataXml));
            }

            return new CeWindowDoorData
            {
                WindLoadResistanceAType = ceDataXml["WindLoadResistances"]?["A"]?["Type"]?.InnerText ?? string.Empty,
                WindLoadResistanceAValue = ceDataXml["WindLoadResistances"]?["A"]?["Value"]?.InnerText ?? string.Empty,
                WindLoadResistanceBType = ceDataXml["WindLoadResistances"]?["B"]?["Type"]?.InnerText ?? string.Empty,
                WindLoadResistanceBValue = ceDataXml["WindLoadResistances"]?["B"]?["Value"]?.InnerText ?? string.Empty,
                WindLoadResistanceCType = ceDataXml["WindLoadResistances"]?["C"]?["Type"]?.InnerText ?? string.Empty,
                WindLoadResistanceCValue = ceDataXml["WindLoadResistances"]?["C"]?["Value"]?.InnerText ?? string.Empty,
                WaterThightnessNonShielded = ceDataXml["WaterThightnessNonShielded"]?.InnerText ?? string.Empty,
                WaterThightnessShielded = ceDataXml["WaterThightnessShielded"]?.InnerText ?? string.Empty,
                DangerousSubstances = ceDataXml["DangerousSubstances"]?.InnerText ?? string.Empty,
                ImpactResistance = ceDataXml["ImpactResistance"]?.InnerText ?? string.Empty,
                LoadCapacitySafetyDevices = ceDataXml["LoadCapacitySafetyDevices"]?.InnerText ?? string.Empty,
                ReleaseAbility = ceDataXml["ReleaseAbility"]?.InnerText ?? string.Empty,
                AirborneSoundInsulation = ceDataXml["AirborneSoundInsulation"]?.InnerText ?? string.Empty,
                AirborneSoundInsulationC = ceDataXml["AirborneSoundInsulation_C"]?.InnerText ?? string.Empty,
                AirborneSoundInsulationCtr = ceDataXml["AirborneSoundInsulation_Ctr"]?.InnerText ?? string.Empty,
                ThermalTransmittance = ceDataXml["ThermalTransmittance"]?.InnerText ?? string.Empty,
                SolarFactorEn410 = ceDataXml["SolarFactorEN410"]?.InnerText ?? string.Empty,
                AirPermability = ceDataXml["AirPermability"]?.InnerText ?? string.Empty,
                SnowLoadResistanceRoof = ceDataXml["SnowLoadResistanceRoof"]?.InnerText ?? string.Empty,
                ExternalFirePerformanceRoof = ceDataXml["ExternalFirePerformanceRoof"]?.InnerText ?? string.Empty,
                FireReactionRoof = ceDataXml["FireReactionRoof"]?.InnerText ?? string.Empty,
                OperatingForces = ceDataXml["OperatingForces"]?.InnerText ?? string.Empty,
                MechanicalStrength = ceDataXml["MechanicalStrength"]?.InnerText ?? string.Empty,
                Ventilation = ceDataXml["Ventilation"]?.InnerText ?? string.Empty,
                BulletResistance = ceDataXml["BulletResistance"]?.InnerText ?? string.Empty,
                ExplosionResistanceShockTube = ceDataXml["ExplosionResistanceShockTube"]?.InnerText ?? string.Empty,
                ExplosionResistanceRangeTest = ceDataXml["ExplosionResistanceRangeTest"]?.InnerText ?? string.Empty,
                ResistanceRepeatedOpeningAndClosing =
                    ceDataXml["ResistanceRepeatedOpeningAndClosing"]?.InnerText ?? string.Empty,
                ClimateBehaviourAa = ceDataXml["ClimateBehaviourA"]?["A"]?.InnerText ?? string.Empty,
                ClimateBehaviourAb = ceDataXml["ClimateBehaviourA"]?["B"]?.InnerText ?? string.Empty,
                ClimateBehaviourBa = ceDataXml["ClimateBehaviourB"]?["A"]?.InnerText ?? string.Empty,
                ClimateBehaviourBb = ceDataXml["ClimateBehaviourB"]?["B"]?.InnerText ?? string.Empty,
                BurglarResistance = ceDataXml["BurglarResistance"]?.InnerText ?? string.Empty,
                SunProtection = ceDataXml["SunProtection"]?.InnerText ?? string.Empty,
                ReductionFactorDin4108 = ceDataXml["ReductionFactorDin4108"]?.InnerText ?? string.Empty,
                SolarFactorEn13363 = ceDataXml["SolarFactorEN13363"]?.InnerText ?? string.Empty,
                LightTransmittanceEn13363 = ceDataXml["LightTransmittanceEn13363"]?.InnerText ?? string.Empty
            };
        }

        /// <summary>
        /// Fields default to empty strings like the window and door data. AirPermability is read
        /// from an element spelled AirPermeability here, whereas the window and door reader looks
        /// for AirPermability.
        /// </summary>
        private static CeCurtainWallData ImportCeCurtainWallData(System.Xml.XmlElement ceDataXml)
        {
            if (ceDataXml == null)
            {
                throw new ArgumentNullException(nameof(ceDataXml));
            }

            return new CeCurtainWallData
            {
                Watertightness =
                    ceDataXml["Watertightness"]?.InnerText ?? string.Empty,
                ResistanceToWindloadsAllowedPressure =
                    ceDataXml["ResistanceToWindloadsAllowed"]?["Pressure"]?.InnerText ?? string.Empty,
                ResistanceToWindloadsAllowedSuction =
                    ceDataXml["ResistanceToWindloadsAllowed"]?["Suction"]?.InnerText ?? string.Empty,
                ResistanceToWindloadsIncreasedPressure =
                    ceDataXml["ResistanceToWindloadsIncreased"]?["Pressure"]?.InnerText ?? string.Empty,
                ResistanceToWindloadsIncreasedSuction =
                    ceDataXml["ResistanceToWindloadsIncreased"]?["Suction"]?.InnerText ?? string.Empty,
                ImpactResistanceInside =
                    ceDataXml["ImpactResistanceInside"]?.InnerText ?? string.Empty,
                ImpactResistanceOutside =
                    ceDataXml["ImpactResistanceOutside"]?.InnerText ?? string.Empty,
                ResistanceHorizontalLoads =
                    ceDataXml["ResistanceHorizontalLoads"]?.InnerText ?? string.Empty,
                ResistanceThermalShock =
                    ceDataXml["ResistanceThermalShock"]?.InnerText ?? string.Empty,
                AirborneSoundInsulation =
                    ceDataXml["AirborneSoundInsulation"]?.InnerText ?? string.Empty,
                AirborneSoundInsulationC =
                    ceDataXml["AirborneSoundInsulation_C"]?.InnerText ?? string.Empty,
                AirborneSoundInsulationCtr =
                    ceDataXml["AirborneSoundInsulation_Ctr"]?.InnerText ?? string.Empty,
                ThermalTransmittance =
                    ceDataXml["ThermalTransmittance"]?.InnerText ?? string.Empty,
                AirPermability =
                    ceDataXml["AirPermeability"]?.InnerText ?? string.Empty,
                ResistanceToOwnWeight =
                    ceDataXml["ResistanceToOwnWeight"]?.InnerText ?? string.Empty,
                ResistanceToSeismicShock =
                    ceDataXml["ResistanceToSeismicShock"]?.InnerText ?? string.Empty,
                Equipotentiality =
                    ceDataXml["Equipotentiality"]?.InnerText ?? string.Empty,
                WaterVapourPermeability =
                    ceDataXml["WaterVapourPermeability"]?.InnerText ?? string.Empty,
                BuildingAndThermalMovement =
                    ceDataXml["BuildingAndThermalMovement"]?.InnerText ?? string.Empty
            };
        }

        /// <summary>
        /// Every element read here is mandatory and parsed with the invariant culture. The method
        /// writes into the WallSection it is given.
        /// </summary>
        private static void ImportWallSection(
            System.Xml.XmlElement wallSectionElement,
            WallSection wallSection)
        {
            wallSectionElement.HasNameOrThrow("Wallsection");

            wallSection.TotalThickness = double.Parse(
                wallSectionElement.GetElementOrThrow("TotalThickness").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.ThicknessInnerWall = double.Parse(
                wallSectionElement.GetElementOrThrow("ThicknessInnerWall").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.ThicknessOuterWall = double.Parse(
                wallSectionElement.GetElementOrThrow("ThicknessOuterWall").InnerText,
                CultureInfo.InvariantCulture);

            var rebateDistanceElement = wallSectionElement.GetElementOrThrow("RebateDistance");
            var rebateConnection = rebateDistanceElement.GetAttributeOrThrow("Side").Value;

            // A Side value other than Inside or Outside leaves RebateConnection at whatever value
            // the WallSection already held. The bottom and top connection switches below behave
            // the same way.
            switch (rebateConnection)
            {
                case "Inside":
                    wallSection.RebateConnection = RebateConnection.Inside;
                    break;

                case "Outside":
                    wallSection.RebateConnection = RebateConnection.Outside;
                    break;
            }

            wallSection.RebateDistance = double.Parse(
                rebateDistanceElement.InnerText,
                CultureInfo.InvariantCulture);

            var connectionBottomElement = wallSectionElement.GetElementOrThrow("ConnectionBottomHeightToFFL");
            var bottomConnectionAttribute = connectionBottomElement.GetAttributeOrThrow("Connection").Value;

            switch (bottomConnectionAttribute)
            {
                case "Wall":
                    wallSection.BottomConnection = BottomConnection.Wall;
                    break;

                case "Floor":
                    wallSection.BottomConnection = BottomConnection.Floor;
                    break;
            }

            wallSection.BottomConnectionDistance = double.Parse(
                connectionBottomElement.InnerText,
                CultureInfo.InvariantCulture);

            var connectionTopElement = wallSectionElement.GetElementOrThrow("ConnectionTop");
            var topConnectionAttribute = connectionTopElement.GetAttributeOrThrow("Connection").Value;

            switch (topConnectionAttribute)
            {
                case "Wall":
                    wallSection.TopConnection = TopConnection.Wall;
                    break;

                case "Ceiling":
                    wallSection.TopConnection = TopConnection.Ceiling;
                    break;
            }

            // TopConnectionDistance is not read from the XML; ConnectionTop contributes only its
            // Connection attribute.
            wallSection.TopConnectionDistance = 0.0;

            wallSection.DistanceInsideLeft = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceInsideLeft").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.DistanceInsideRight = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceInsideRight").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.DistanceInsideTop = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceInsideTop").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.DistanceInsideBottom = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceInsideBottom").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.DistanceOutsideLeft = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceOutsideLeft").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.DistanceOutsideRight = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceOutsideRight").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.DistanceOutsideTop = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceOutsideTop").InnerText,
                CultureInfo.InvariantCulture);

            wallSection.DistanceOutsideBottom = double.Parse(
                wallSectionElement.GetElementOrThrow("DistanceOutsideBottom").InnerText,
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The list and each of its entries must carry the exact names checked here. Alignment is
        /// cast from an integer without validation, and the guid comes from
        /// ConstructionElement/Guid.
        /// </summary>
        private static IEnumerable<WallSectionProfile> ImportWallSectionProfiles(
            System.Xml.XmlElement xmlElement)
        {
            xmlElement.HasNameOrThrow("WallsectionProfiles");

            foreach (System.Xml.XmlElement profileXmlElement in xmlElement.ChildNodes)
            {
                profileXmlElement.HasNameOrThrow("WallsectionProfile");
                var alignment = (ProfileAlignment)int.Parse(profileXmlElement.GetElementOrThrow("Alignment").InnerText);
                var guid = Guid.Parse(profileXmlElement.GetElementOrThrow("ConstructionElement").GetElementOrThrow("Guid").InnerText);
                yield return new WallSectionProfile(alignment, guid);
            }
        }

        /// <summary>
        /// Inside and Outside are optional, and a missing side becomes ElementColor.Empty. When a
        /// side is present it must hold a Color child, and a repeated side overwrites the earlier
        /// one.
        /// </summary>
        private static ElementColorGroup ImportElementColorGroup(System.Xml.XmlElement elementColorXml)
        {
            ElementColor inside = null;
            ElementColor outside = null;

            foreach (System.Xml.XmlElement child in elementColorXml.ChildNodes)
            {
                switch (child.Name)
                {
                    case "Inside":
                        inside = ImportElementColor(child.GetElementOrThrow("Color"));
                        break;

                    case "Outside":
                        outside = ImportElementColor(child.GetElementOrThrow("Color"));
                        break;
                }
            }

            return new ElementColorGroup(
                inside ?? ElementColor.Empty,
                outside ?? ElementColor.Empty);
        }

        /// <summary>
        /// All seven children are mandatory. The three id values go through byte.Parse, so 256 or
        /// -1 throws OverflowException.
        /// </summary>
        private static Drainage ImportDrainage(System.Xml.XmlElement drainageXml)
        {
           var drainageColor = ImportElementColor(drainageXml.GetElementOrThrow("Color"));
           var drainageCapId = byte.Parse(drainageXml.GetElementOrThrow("DrainageCapId").InnerText);
           var drainageCap = drainageXml.GetElementOrThrow("DrainageCap").InnerText;
           var drainageTypeId = byte.Parse(drainageXml.GetElementOrThrow("DrainageTypeId").InnerText);
           var drainageType = drainageXml.GetElementOrThrow("DrainageType").InnerText;
           var drainageMullionTypeId = byte.Parse(drainageXml.GetElementOrThrow("DrainageMullionTypeId").InnerText);
           var drainageMullionType = drainageXml.GetElementOrThrow("DrainageMullionType").InnerText;

           return new Drainage(
               drainageColor,
               drainageCapId,
               drainageCap,
               drainageTypeId,
               drainageType,
               drainageMullionTypeId,
               drainageMullionType);
        }

        /// <summary>
        /// R, G and B must be integers from 0 to 255, or byte.Parse throws. Color.FromArgb with
        /// three arguments gives full opacity. A missing Type attribute means LogiKalColorType.Raw,
        /// and the element's text becomes the colour name.
        /// </summary>
        private static ElementColor ImportElementColor(System.Xml.XmlElement colorElement)
        {
            colorElement.HasNameOrThrow("Color");
            var r = byte.Parse(colorElement.GetAttributeOrThrow("R").Value);
            var g = byte.Parse(colorElement.GetAttributeOrThrow("G").Value);
            var b = byte.Parse(colorElement.GetAttributeOrThrow("B").Value);

            var type = LogiKalColorType.Raw;
            var typeAttribute = colorElement.Attributes["Type"];
            if (typeAttribute != null)
            {
                type = (LogiKalColorType)int.Parse(typeAttribute.Value);
            }

            var color = Color.FromArgb(r, g, b);
            var name = colorElement.InnerText;
            return new ElementColor(color, type, name);
        }

        /// <summary>
        /// X and Y are mandatory attributes, parsed with the invariant culture so that "2.5" reads
        /// as 2.5 on every locale.
        /// </summary>
        private static Location ImportPoint(System.Xml.XmlElement pointElement)
        {
            pointElement.HasNameOrThrow("Point");
            var xAttribute = pointElement.GetAttributeOrThrow("X");
            var yAttribute = pointElement.GetAttributeOrThrow("Y");
            var x = double.Parse(xAttribute.Value, CultureInfo.InvariantCulture);
            var y = double.Parse(yAttribute.Value, CultureInfo.InvariantCulture);
            return new Location(x, y);
        }

        /// <summary>
        /// Deferred iterator that checks the Files name only when enumeration begins; every child
        /// must be a File element.
        /// </summary>
        private static IEnumerable<FileEntry> ImportFiles(
            System.Xml.XmlElement filesElement,
            string workingDirectory)
        {
            filesElement.HasNameOrThrow("Files");
            foreach (System.Xml.XmlElement element in filesElement.ChildNodes)
            {
                yield return ImportFile(element, workingDirectory);
            }
        }

        /// <summary>
        /// Type is mandatory and FileContent is optional; a missing FileContent gives an empty
        /// string from GetAttribute. The text is the relative path, which must stay inside the
        /// working directory but need not exist yet.
        /// </summary>
        private static FileEntry ImportFile(System.Xml.XmlElement fileElement, string workingDirectory)
        {
            fileElement.HasNameOrThrow("File");
            var typeAttribute = fileElement.GetAttributeOrThrow("Type");
            var typeAttributeValue = typeAttribute.Value;
            var contentAttributeValue = fileElement.GetAttribute("FileContent");
            var filePath = CombineWithinDirectory(workingDirectory, fileElement.InnerText);
            return new FileEntry(typeAttributeValue, filePath, contentAttributeValue);
        }
    }
}
