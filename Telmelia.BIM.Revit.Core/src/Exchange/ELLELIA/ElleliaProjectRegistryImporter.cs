/*
 * Turns a SimpleAsBimFiles registry XML into one ElevationModel. The first file under
 * ConstructionXml goes to ElleliaElevationRegistryImporter, which creates the model. The private
 * static helpers then parse the view, cut, 3D, profile, preview and wavefront sections and write
 * them into that model in place. Every file reference passes through ImportFile, which resolves it
 * against the working directory and rejects paths outside it. Required elements and attributes are
 * fetched with the OrThrow helpers, so a missing one aborts the whole import.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.DrawingEntities;
using Telmelia.BIM.Shared.Xml;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA
{
    public sealed class ElleliaProjectRegistryImporter : XmlImporter<ElevationModel>
    {
        /// <summary>
        /// Carried into the Project given to the elevation importer; the constructor refuses null.
        /// </summary>
        private readonly Metadata _metadata;

        public ElleliaProjectRegistryImporter(Metadata metadata)
        {
            _metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
        }

        /// <summary>
        /// Order matters: the elevation must exist before any later section can add drawings, cuts
        /// or files to it. DetailViews, SimpleViews, ModelSection, Construction3DXml and
        /// PreviewDrawings are required, while WallsectionProfiles and Wavefront are optional.
        /// </summary>
        protected override ElevationModel Import(XmlElement rootElement, string workingDirectory)
        {
            rootElement.HasNameOrThrow("SimpleAsBimFiles");
            var constructionXmlFiles = rootElement.GetElementOrThrow("ConstructionXml");
            var constructionXmlFileList = constructionXmlFiles.GetElementOrThrow("Files");

            // ImportFiles is lazy, so First below parses only the first File element. An empty
            // Files list makes First throw InvalidOperationException.
            var files = ImportFiles(constructionXmlFileList, workingDirectory);

            var simpleAsBimXmlFile = files.First();

            var elementRegistryImporter = new ElleliaElevationRegistryImporter(
                new Project(_metadata, string.Empty, Guid.Empty, string.Empty, string.Empty, string.Empty, Addresses.Empty));
            var elevation = elementRegistryImporter.Import(simpleAsBimXmlFile.FileName);

            var detailViewsElement = rootElement.GetElementOrThrow("DetailViews");
            ImportDetailView(detailViewsElement, workingDirectory, elevation);

            var simpleViewsElement = rootElement.GetElementOrThrow("SimpleViews");
            ImportSimpleView(simpleViewsElement, workingDirectory, elevation);

            var modelSectionXml = rootElement.GetElementOrThrow("ModelSection");
            // ToList runs the lazy ImportCuts once, so both collections below receive the results
            // of a single parse instead of re-reading the XML. This is also the point where the
            // argument checks inside ImportCuts actually run.
            var mergedCuts = ImportCuts(modelSectionXml, workingDirectory).ToList();
            elevation.Cuts.AddRange(mergedCuts);
            elevation.ModelSections.AddRange(mergedCuts);

            var construction3DXml = rootElement.GetElementOrThrow("Construction3DXml");
            var files3D = ImportFiles(construction3DXml.GetElementOrThrow("Files"), workingDirectory);

            // Single requires exactly one File under Construction3DXml/Files; zero or several
            // throw InvalidOperationException.
            var profmemXml = files3D.Single();
            elevation.ProfmemXml = profmemXml.FileName;

            // The indexer returns the first child element with this name, or null, which makes
            // this section optional, unlike the GetElementOrThrow calls.
            var wallSectionProfilesElement = construction3DXml["WallsectionProfiles"];

            if (wallSectionProfilesElement != null)
            {
                elevation.WallSectionProfiles.AddRange(ImportWallSectionProfiles(wallSectionProfilesElement));
            }

            var previewDrawings = rootElement.GetElementOrThrow("PreviewDrawings");

            ImportPreviewDrawings(previewDrawings, workingDirectory, elevation);

            // Also optional; without it, no Wavefront is added here.
            var wavefrontsElement = rootElement["Wavefront"];

            if (wavefrontsElement != null)
            {
                ImportWavefronts(wavefrontsElement, workingDirectory, elevation);
            }

            return elevation;
        }

        /// <summary>
        /// Adds one Wavefront built from every file in the element and the set identifier in its
        /// Guid attribute, which must parse as a Guid.
        /// </summary>
        private static void ImportWavefronts(XmlElement wavefrontsElement, string workingDirectory, ElevationModel elevation)
        {
            var elementSetGuid = Guid.Parse(wavefrontsElement.GetAttributeOrThrow("Guid").Value);
            var files = ImportFiles(wavefrontsElement.GetElementOrThrow("Files"), workingDirectory).ToList();
            elevation.Wavefronts.Add(new Wavefront(files, elementSetGuid));
        }

        /// <summary>
        /// A package whose InteriorPerspective is true sets the inside preview to its
        /// Plain2DFrontView file; any other package sets the outside preview to its Plain2DBackView
        /// file. When several packages share a perspective the last one wins, and a package without
        /// the matching file sets PreviewSvg to null.
        /// </summary>
        private static void ImportPreviewDrawings(XmlElement previewDrawingsElement, string workingDirectory,
            ElevationModel elevation)
        {
            if (previewDrawingsElement == null)
            {
                throw new ArgumentNullException(nameof(previewDrawingsElement));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            foreach (XmlElement drawingViewPackageElement in previewDrawingsElement)
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case; any other text
                // throws FormatException.
                var isInteriorPerspective = Convert.ToBoolean(drawingViewPackageElement.GetAttribute("InteriorPerspective"), CultureInfo.InvariantCulture);
                var files = ImportFiles(drawingViewPackageElement.GetElementOrThrow("Files"), workingDirectory);
                if (isInteriorPerspective)
                {
                    elevation.ElevationInsideDrawings.PreviewSvg = files.FirstOrDefault(fileEntry => fileEntry.FileDescription == "Plain2DFrontView");
                }
                else
                {
                    elevation.ElevationOutsideDrawings.PreviewSvg = files.FirstOrDefault(fileEntry => fileEntry.FileDescription == "Plain2DBackView");
                }
            }
        }

        /// <summary>
        /// Drawings accumulate while the origin is overwritten. With two outside packages,
        /// TechnicalDrawings holds both packages' files but keeps the second package's Origin.
        /// </summary>
        private static void ImportDetailView(XmlElement detailViewsElement, string workingDirectory,
            ElevationModel elevation)
        {
            if (detailViewsElement == null)
            {
                throw new ArgumentNullException(nameof(detailViewsElement));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            foreach (XmlElement drawingViewPackageElement in detailViewsElement)
            {
                var isInteriorPerspective = Convert.ToBoolean(drawingViewPackageElement.GetAttribute("InteriorPerspective"), CultureInfo.InvariantCulture);

                var originElement = drawingViewPackageElement.GetElementOrThrow("Origin");
                var files = ImportFiles(drawingViewPackageElement.GetElementOrThrow("Files"), workingDirectory).ToList();

                if (isInteriorPerspective)
                {
                    elevation.ElevationInsideDrawings.TechnicalDrawings.Drawings.AddRange(files);
                    elevation.ElevationInsideDrawings.TechnicalDrawings.Origin = ImportOrigin(originElement);
                }
                else
                {
                    elevation.ElevationOutsideDrawings.TechnicalDrawings.Drawings.AddRange(files);
                    elevation.ElevationOutsideDrawings.TechnicalDrawings.Origin = ImportOrigin(originElement);
                }
            }
        }

        /// <summary>
        /// Same flow as ImportDetailView, but fills PositionDrawings.
        /// </summary>
        private static void ImportSimpleView(XmlElement simpleViewsElement, string workingDirectory,
            ElevationModel elevation)
        {
            if (simpleViewsElement == null)
            {
                throw new ArgumentNullException(nameof(simpleViewsElement));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            foreach (XmlElement drawingViewPackageElement in simpleViewsElement)
            {
                var isInteriorPerspective = Convert.ToBoolean(drawingViewPackageElement.GetAttribute("InteriorPerspective"), CultureInfo.InvariantCulture);
                var originElement = drawingViewPackageElement.GetElementOrThrow("Origin");
                var files = ImportFiles(drawingViewPackageElement.GetElementOrThrow("Files"), workingDirectory).ToList();

                if (isInteriorPerspective)
                {
                    elevation.ElevationInsideDrawings.PositionDrawings.Drawings.AddRange(files);
                    elevation.ElevationInsideDrawings.PositionDrawings.Origin = ImportOrigin(originElement);
                }
                else
                {
                    elevation.ElevationOutsideDrawings.PositionDrawings.Drawings.AddRange(files);
                    elevation.ElevationOutsideDrawings.PositionDrawings.Origin = ImportOrigin(originElement);
                }
            }
        }

        /// <summary>
        /// Each child of the ModelSection element becomes one cut. Because this is an iterator, the
        /// null checks run only when the result is first enumerated.
        /// </summary>
        private static IEnumerable<CrossSectionInformation> ImportCuts(XmlElement cutsElement,
            string workingDirectory)
        {
            if (cutsElement == null)
            {
                throw new ArgumentNullException(nameof(cutsElement));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            foreach (XmlElement cutElement in cutsElement.ChildNodes)
            {
                yield return ImportCut(cutElement, workingDirectory);
            }
        }

        /// <summary>
        /// Reads the three required attributes and the Origin first. It then fills the new object's
        /// drawings, cutting line, and window and door opening symbols in place.
        /// </summary>
        private static CrossSectionInformation ImportCut(XmlElement cutElement, string workingDirectory)
        {
            var alignmentValue = cutElement.GetAttributeOrThrow("Alignment").Value;
            var completeGlazingValue = cutElement.GetAttributeOrThrow("CompleteGlazing").Value;
            var interiorPerspectiveValue = cutElement.GetAttributeOrThrow("InteriorPerspective").Value;
            var originElement = cutElement.GetElementOrThrow("Origin");
            var alignment = (CutOrientation)int.Parse(alignmentValue);
            var completeGlazing = Convert.ToBoolean(completeGlazingValue, CultureInfo.InvariantCulture);
            var interiorPerspective = Convert.ToBoolean(interiorPerspectiveValue, CultureInfo.InvariantCulture);

            // An InteriorPerspective of true maps to ViewPerspective.Inside and false maps to
            // Outside. The integer cast above keeps values that CutOrientation does not define.
            var cutSectionInformation = new CrossSectionInformation
            {
                Orientation = alignment,
                CompleteGlazing = completeGlazing,
                ViewPerspective = interiorPerspective ? ViewPerspective.Inside : ViewPerspective.Outside,
                Origin = ImportOrigin(originElement)
            };

            var filesElement = cutElement.GetElementOrThrow("Files");
            var filesList = ImportFiles(filesElement, workingDirectory).ToList();
            cutSectionInformation.Drawings.AddRange(filesList);

            var cuttingLineElement = cutElement.GetElementOrThrow("CuttingLine");
            ImportCuttingLines(cutSectionInformation.CuttingLine, cuttingLineElement);

            var windowOpeningIndicatorSymbolInformation = cutElement.GetElementOrThrow("WindowOpeningIndicatorSymbolDrawings");
            ImportOpeningIndicatorSymbols(windowOpeningIndicatorSymbolInformation, cutSectionInformation.WindowOpeningIndicatorSymbol, workingDirectory);

            var doorOpeningIndicatorSymbolInformation = cutElement.GetElementOrThrow("DoorOpeningIndicatorSymbolDrawings");
            ImportOpeningIndicatorSymbols(doorOpeningIndicatorSymbolInformation, cutSectionInformation.DoorOpeningIndicatorSymbol, workingDirectory);

            return cutSectionInformation;
        }

        /// <summary>
        /// Fills the given symbol object in place. When Available is false the method returns
        /// before reading Origin, Files or CADArrayContainer, so those elements need not exist and
        /// the symbol stays as it was.
        /// </summary>
        private static void ImportOpeningIndicatorSymbols(XmlElement openingIndicatorElement, OpeningIndicatorSymbol openingIndicatorSymbolInformation, string workingDirectory)
        {
            if (openingIndicatorElement == null)
            {
                throw new ArgumentNullException(nameof(openingIndicatorElement));
            }

            if (openingIndicatorSymbolInformation == null)
            {
                throw new ArgumentNullException(nameof(openingIndicatorSymbolInformation));
            }

            if (workingDirectory == null)
            {
                throw new ArgumentNullException(nameof(workingDirectory));
            }

            var isAvailable = bool.Parse(openingIndicatorElement.GetAttributeOrThrow("Available").Value);
            if (!isAvailable)
            {
                return;
            }

            var originElement = openingIndicatorElement.GetElementOrThrow("Origin");
            openingIndicatorSymbolInformation.Origin = ImportOrigin(originElement);
            var filesElement = openingIndicatorElement.GetElementOrThrow("Files");
            var filesList = ImportFiles(filesElement, workingDirectory).ToList();
            openingIndicatorSymbolInformation.Drawings.AddRange(filesList);
            var cadArrayContainer = openingIndicatorElement.GetElementOrThrow("CADArrayContainer");
            ReadDrawings(cadArrayContainer, openingIndicatorSymbolInformation.DrawingEntities);
        }

        /// <summary>
        /// Sets the cutting line's origin and appends every Point under Coordinates, in document
        /// order, to its Points list.
        /// </summary>
        private static void ImportCuttingLines(CuttingLineInformation cuttingLineInformation, XmlElement cuttingLine)
        {
            cuttingLine.HasNameOrThrow("CuttingLine");
            var originElement = cuttingLine.GetElementOrThrow("Origin");
            cuttingLineInformation.Origin = ImportOrigin(originElement);
            var penetrationPointsElement = cuttingLine.GetElementOrThrow("Coordinates");
            cuttingLineInformation.Points.AddRange(ImportCoordinates(penetrationPointsElement));
        }

        private static IEnumerable<Location> ImportCoordinates(XmlElement coordinates)
        {
            coordinates.HasNameOrThrow("Coordinates");

            foreach (XmlElement point in coordinates)
            {
                yield return ImportPoint(point);
            }
        }

        /// <summary>
        /// Copies the CADArray bounds MinX, MinY, MaxX and MaxY into the container, then converts
        /// each child of Entities. OfType skips non-element nodes. Names that CreateDrawingEntity
        /// does not handle come back null and are dropped, so a Line, a Circle and an Arc add two
        /// entities.
        /// </summary>
        private static void ReadDrawings(XmlElement cadArrayContainerElement, DrawingEntityContainer drawingEntityContainer)
        {
            var cadArrayElement = cadArrayContainerElement.GetElementOrThrow("CADArray");
            drawingEntityContainer.MinX = double.Parse(cadArrayElement.GetAttributeOrThrow("MinX").InnerText, CultureInfo.InvariantCulture);
            drawingEntityContainer.MinY = double.Parse(cadArrayElement.GetAttributeOrThrow("MinY").InnerText, CultureInfo.InvariantCulture);
            drawingEntityContainer.MaxX = double.Parse(cadArrayElement.GetAttributeOrThrow("MaxX").InnerText, CultureInfo.InvariantCulture);
            drawingEntityContainer.MaxY = double.Parse(cadArrayElement.GetAttributeOrThrow("MaxY").InnerText, CultureInfo.InvariantCulture);
            var entityElements = cadArrayElement.GetElementOrThrow("Entities").ChildNodes.OfType<XmlElement>();
            foreach (XmlElement entityXml in entityElements)
            {
                var entity = CreateDrawingEntity(entityXml);
                if (entity != null) drawingEntityContainer.Add(entity);
            }
        }

        /// <summary>
        /// Matches the element name case-sensitively. Line needs P0 and P1, each wrapping a Point,
        /// and Arc needs the same plus an Angle element parsed as a double. Any other name returns
        /// null.
        /// </summary>
        private static DrawingEntity CreateDrawingEntity(XmlElement entityXml)
        {
            switch (entityXml.Name)
            {
                case "Line":
                    var p0 = ImportPoint(entityXml.GetElementOrThrow("P0").GetElementOrThrow("Point"));
                    var p1 = ImportPoint(entityXml.GetElementOrThrow("P1").GetElementOrThrow("Point"));
                    return new LineEntity(p0, p1);
                case "Arc":
                    var arcP0 = ImportPoint(entityXml.GetElementOrThrow("P0").GetElementOrThrow("Point"));
                    var arcP1 = ImportPoint(entityXml.GetElementOrThrow("P1").GetElementOrThrow("Point"));
                    var angle = double.Parse(entityXml.GetElementOrThrow("Angle").InnerText, CultureInfo.InvariantCulture);
                    return new ArcEntity(arcP0, arcP1, angle);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every child must be named WallsectionProfile or the check throws. Children with a
        /// missing or empty Alignment attribute are skipped silently, and the Guid attribute is
        /// required only when Alignment is present.
        /// </summary>
        private static IEnumerable<WallSectionProfile> ImportWallSectionProfiles(XmlElement wallSectionProfilesElement)
        {
            wallSectionProfilesElement.HasNameOrThrow("WallsectionProfiles");

            foreach (XmlElement wallSectionProfile in wallSectionProfilesElement.ChildNodes)
            {
                wallSectionProfile.HasNameOrThrow("WallsectionProfile");
                var alignment = wallSectionProfile.GetAttribute("Alignment");

                if (!string.IsNullOrEmpty(alignment))
                {
                    // The integer is cast to ProfileAlignment without a range check.
                    var extendedAlignment = (ProfileAlignment) int.Parse(alignment);
                    var elementSetGuid = Guid.Parse(wallSectionProfile.GetAttributeOrThrow("Guid").Value);

                    yield return new WallSectionProfile(extendedAlignment, elementSetGuid);
                }
            }
        }

        /// <summary>
        /// An Origin wraps one Point child, so &lt;Origin&gt;&lt;Point X="1"
        /// Y="2"/&gt;&lt;/Origin&gt; gives Location(1, 2).
        /// </summary>
        private static Location ImportOrigin(XmlElement originElement)
        {
            var pointElement = originElement.GetElementOrThrow("Point");
            return ImportPoint(pointElement);
        }

        /// <summary>
        /// X and Y are both required. The invariant culture fixes the decimal point, so X="12.5"
        /// yields 12.5 even where the local separator is a comma.
        /// </summary>
        private static Location ImportPoint(XmlElement pointElement)
        {
            pointElement.HasNameOrThrow("Point");
            var xAttribute = pointElement.GetAttributeOrThrow("X");
            var yAttribute = pointElement.GetAttributeOrThrow("Y");
            var x = double.Parse(xAttribute.Value, CultureInfo.InvariantCulture);
            var y = double.Parse(yAttribute.Value, CultureInfo.InvariantCulture);

            return new Location(x, y);
        }

        /// <summary>
        /// Lazy: each File is parsed only when the caller enumerates the result, so a bad entry
        /// surfaces at First, Single or ToList. The foreach casts every child node to XmlElement,
        /// so Files must contain only elements.
        /// </summary>
        private static IEnumerable<FileEntry> ImportFiles(XmlElement filesElement, string workingDirectory)
        {
            filesElement.HasNameOrThrow("Files");

            foreach (XmlElement file in filesElement.ChildNodes)
            {
                yield return ImportFile(file, workingDirectory);
            }
        }

        /// <summary>
        /// Type is required and FileContent is optional. With directory C:\pkg, the text
        /// "views\a.svg" gives C:\pkg\views\a.svg and is accepted. The text "..\other\a.svg"
        /// resolves to C:\other\a.svg and throws InvalidDataException.
        /// </summary>
        private static FileEntry ImportFile(XmlElement fileElement, string workingDirectory)
        {
            fileElement.HasNameOrThrow("File");
            var fileType = fileElement.GetAttributeOrThrow("Type").Value;
            var fileContent = fileElement.GetAttribute("FileContent");
            var fileLocation = Path.Combine(workingDirectory, fileElement.InnerText);
            if (!IsInsideDirectory(fileLocation, workingDirectory))
            {
                throw new InvalidDataException($"File '{fileElement.InnerText}' is not located inside the package folder.");
            }

            return new FileEntry(fileType, fileLocation, fileContent);
        }

        /// <summary>
        /// Compares fully resolved paths, so ".." segments are collapsed before the check. An empty
        /// or null directory means the current directory. The appended separator stops C:\pkg from
        /// matching C:\pkg2\file, and letter case is ignored.
        /// </summary>
        private static bool IsInsideDirectory(string path, string directory)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) &&
                !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
