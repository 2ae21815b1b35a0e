/*
 * Exports a construction into a single zip archive. ExportToFile validates its inputs, replaces
 * any existing file, evaluates the elevation model and builds one SimpleAsBimFileDocumentCreator
 * that produces every entry. Entries are written in a fixed order: meta information, construction
 * XML and 3D XML, four SVG views, four DXF elevation views, four DXF section cuts per
 * cross-section line with optional door and window swing layers, then the OBJ/MTL pair. The index
 * document is written last, because SimpleAsBimXmlContent gathers the entry paths, DXF origins and
 * model sections that the earlier steps produce. The method returns the parsed meta information
 * together with the two construction XML roots.
 */
using netDxf;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.DataContainer;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Exchange.Utils;
using Telmelia.BIM.ELLELIA.GDX;
using Svg;
using System.IO.Compression;
using System.Numerics;
using System.Xml.Linq;
using Vector2 = System.Numerics.Vector2;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;

/// <summary>
/// Immutable set of inputs for the index document. It holds the archive entry paths of the other
/// files, the origins reported for each DXF elevation view, the fenestration data and every model
/// section, so that the index can point at entries already written to the archive.
/// </summary>
public sealed class SimpleAsBimXmlContent
{
    public SimpleAsBimXmlContent(
        string constructionXmlPath,
        string construction3DXmlPath,
        FenestrationGdxResult fenestrationGdxResult,
        IReadOnlyList<FenestrationElement> fenestrationElements,
        string colored2DFrontViewPath,
        string plain2DFrontViewPath,
        string colored2DBackViewPath,
        string plain2DBackViewPath,
        string elevation2DFrontDetailViewPath,
        Vector2 detailFrontOrigin,
        string elevation2DBackDetailViewPath,
        Vector2 detailBackOrigin,
        string elevation2DFrontSimpleViewPath,
        Vector2 simpleFrontOrigin,
        string elevation2DBackSimpleViewPath,
        Vector2 simpleBackOrigin,
        string objPath,
        string mtlPath,
        IReadOnlyList<ModelSection> modelSections)
    {
        ConstructionXmlPath = constructionXmlPath ?? throw new ArgumentNullException(nameof(constructionXmlPath));
        Construction3DXmlPath = construction3DXmlPath ?? throw new ArgumentNullException(nameof(construction3DXmlPath));
        FenestrationGdxResult = fenestrationGdxResult ?? throw new ArgumentNullException(nameof(fenestrationGdxResult));
        FenestrationElements = fenestrationElements ?? throw new ArgumentNullException(nameof(fenestrationElements));
        Colored2DFrontViewPath = colored2DFrontViewPath ?? throw new ArgumentNullException(nameof(colored2DFrontViewPath));
        Plain2DFrontViewPath = plain2DFrontViewPath ?? throw new ArgumentNullException(nameof(plain2DFrontViewPath));
        Colored2DBackViewPath = colored2DBackViewPath ?? throw new ArgumentNullException(nameof(colored2DBackViewPath));
        Plain2DBackViewPath = plain2DBackViewPath ?? throw new ArgumentNullException(nameof(plain2DBackViewPath));
        Elevation2DFrontDetailViewPath = elevation2DFrontDetailViewPath ?? throw new ArgumentNullException(nameof(elevation2DFrontDetailViewPath));
        // The origins are Vector2 structs, so unlike the reference arguments they need no null
        // check.
        DetailFrontOrigin = detailFrontOrigin;
        Elevation2DBackDetailViewPath = elevation2DBackDetailViewPath ?? throw new ArgumentNullException(nameof(elevation2DBackDetailViewPath));
        DetailBackOrigin = detailBackOrigin;
        Elevation2DFrontSimpleViewPath = elevation2DFrontSimpleViewPath ?? throw new ArgumentNullException(nameof(elevation2DFrontSimpleViewPath));
        SimpleFrontOrigin = simpleFrontOrigin;
        Elevation2DBackSimpleViewPath = elevation2DBackSimpleViewPath ?? throw new ArgumentNullException(nameof(elevation2DBackSimpleViewPath));
        SimpleBackOrigin = simpleBackOrigin;
        ObjPath = objPath ?? throw new ArgumentNullException(nameof(objPath));
        MtlPath = mtlPath ?? throw new ArgumentNullException(nameof(mtlPath));
        ModelSections = modelSections ?? throw new ArgumentNullException(nameof(modelSections));
    }

    public string ConstructionXmlPath { get; }
    public string Construction3DXmlPath { get; }
    public FenestrationGdxResult FenestrationGdxResult { get; }
    public IReadOnlyList<FenestrationElement> FenestrationElements { get; }
    public string Colored2DFrontViewPath { get; }
    public string Plain2DFrontViewPath { get; }
    public string Colored2DBackViewPath { get; }
    public string Plain2DBackViewPath { get; }
    public string Elevation2DFrontDetailViewPath { get; }
    public Vector2 DetailFrontOrigin { get; }
    public string Elevation2DBackDetailViewPath { get; }
    public Vector2 DetailBackOrigin { get; }
    public string Elevation2DFrontSimpleViewPath { get; }
    public Vector2 SimpleFrontOrigin { get; }
    public string Elevation2DBackSimpleViewPath { get; }
    public Vector2 SimpleBackOrigin { get; }
    public string ObjPath { get; }
    public string MtlPath { get; }
    public IReadOnlyList<ModelSection> ModelSections { get; }
}

/// <summary>
/// Writes the archive in one pass. Each document is built and saved into its own entry before the
/// next one is created.
/// </summary>
public sealed class SimpleAsBimFileWriter
{
    /// <summary>
    /// Builds every document from the same fileCreator and the same fenestration result, so all the
    /// views and cuts come from a single evaluated state of the construction. The archive stays
    /// open until the method returns, and it is flushed when the using declaration disposes it.
    /// </summary>
    public static SimpleAsBimFileInformation ExportToFile(string zipFilePath, Construction construction, CrossSectionLineContainer crossSectionLineContainer,
        CustomizationModel customizationModel, UserSettings userSettings)
    {
        if (zipFilePath == null)
            throw new ArgumentNullException(nameof(zipFilePath));
        if (construction == null)
            throw new ArgumentNullException(nameof(construction));
        if (crossSectionLineContainer == null)
            throw new ArgumentNullException(nameof(crossSectionLineContainer));
        if (customizationModel == null)
            throw new ArgumentNullException(nameof(customizationModel));
        if (userSettings == null)
            throw new ArgumentNullException(nameof(userSettings));

        // ZipFile.Open in Create mode refuses to open a path that already exists, so an earlier
        // export at this path is deleted first.
        if (File.Exists(zipFilePath))
            File.Delete(zipFilePath);

        using ZipArchive archive = ZipFile.Open(zipFilePath, ZipArchiveMode.Create);

        // Supplies the transformation that places fenestration graphics in elevation coordinates
        // for the GDX factory below.
        ElevationCoordinateSystem elevationCoordinateSystem = ElevationCoordinateSystem.CreateLogiKalCoordinateSystem(construction);
        ElevationBridge elevationBridge = new ElevationBridge(construction);
        // The elevation has to be evaluated before FenestrationElements is read, otherwise the
        // list and the GDX result would not match the construction.
        elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
        // Snapshot of the elements, kept for the index content near the end of the method.
        List<FenestrationElement> fenestrationElements = elevationBridge.FenestrationElements.ToList();
        // The opening symbol view comes from a user setting stored as an integer and cast to
        // SymbolView. The three flags are passed through unchanged.
        FenestrationGdxFactory gdxFactory = new FenestrationGdxFactory(new FenestrationGdxConfiguration(
            (SymbolView)userSettings.GeneralSettings.OpeningSymbolView, 
            false, true, true));
        FenestrationGdxResult fenestrationGdxResult = gdxFactory.Create(elevationCoordinateSystem.Transformation, elevationBridge.FenestrationElements);

        // A single creator serves every later Create call, so the construction, settings and
        // cross-section lines it received here apply to all entries.
        SimpleAsBimFileDocumentCreator fileCreator = new SimpleAsBimFileDocumentCreator(construction, fenestrationGdxResult, customizationModel, userSettings, crossSectionLineContainer);

        // The document is kept in a local, so its root can be parsed again into the returned meta
        // information after all entries are written.
        XDocument metaInformationDocument = fileCreator.CreateMetaInformationXDocument();
        // In Create mode a ZipArchive allows only one open entry stream at a time, so each stream
        // is disposed before the next CreateEntry call.
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.MetaInformationEntryPath, CompressionLevel.Fastest).Open())
            metaInformationDocument.Save(stream);

        XDocument constructionXDocument = fileCreator.CreateConstructionXDocument();
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.ConstructionXmlPath, CompressionLevel.Fastest).Open())
            constructionXDocument.Save(stream);

        XDocument construction3DXDocument = fileCreator.Create3DConstructionXDocument();
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Construction3DXmlPath, CompressionLevel.Fastest).Open())
            construction3DXDocument.Save(stream);

        // The front view files are rendered with SectionPerspective.Back and the back view files
        // with SectionPerspective.Front. The bool selects the colored (true) or plain (false)
        // variant.
        SvgDocument svgColoredFrontDocument = fileCreator.CreateSvgDocument(SectionPerspective.Back, true);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Colored2DFrontViewPath, CompressionLevel.Fastest).Open())
            svgColoredFrontDocument.Write(stream, true);

        SvgDocument svgPlainFrontDocument = fileCreator.CreateSvgDocument(SectionPerspective.Back, false);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Plain2DFrontViewPath, CompressionLevel.Fastest).Open())
            svgPlainFrontDocument.Write(stream, true);

        SvgDocument svgColoredBackDocument = fileCreator.CreateSvgDocument(SectionPerspective.Front, true);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Colored2DBackViewPath, CompressionLevel.Fastest).Open())
            svgColoredBackDocument.Write(stream, true);

        SvgDocument svgPlainBackDocument = fileCreator.CreateSvgDocument(SectionPerspective.Front, false);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Plain2DBackViewPath, CompressionLevel.Fastest).Open())
            svgPlainBackDocument.Write(stream, true);

        // False gives the detail elevation and true the simple one, as the matching entry paths
        // show. Each call reports an origin through its out parameter, and that origin is stored
        // in the index content.
        DxfDocument dxfDetailFrontDocument = fileCreator.CreateElevationViewDxfDocument(SectionPerspective.Back, false, out Vector2 detailFrontOrigin);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Elevation2DFrontDetailViewPath, CompressionLevel.Fastest).Open())
            dxfDetailFrontDocument.Save(stream);

        DxfDocument dxfDetailBackDocument = fileCreator.CreateElevationViewDxfDocument(SectionPerspective.Front, false, out Vector2 detailBackOrigin);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Elevation2DBackDetailViewPath, CompressionLevel.Fastest).Open())
            dxfDetailBackDocument.Save(stream);

        DxfDocument dxfSimpleFrontDocument = fileCreator.CreateElevationViewDxfDocument(SectionPerspective.Back, true, out Vector2 simpleFrontOrigin);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Elevation2DFrontSimpleViewPath, CompressionLevel.Fastest).Open())
            dxfSimpleFrontDocument.Save(stream);

        DxfDocument dxfSimpleBackDocument = fileCreator.CreateElevationViewDxfDocument(SectionPerspective.Front, true, out Vector2 simpleBackOrigin);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.Elevation2DBackSimpleViewPath, CompressionLevel.Fastest).Open())
            dxfSimpleBackDocument.Save(stream);

        // Gets four sections per cross-section line, in the order exterior incomplete, exterior
        // complete, interior incomplete, interior complete. For example, three lines give twelve
        // sections, and an empty container gives none.
        List<ModelSection> modelSections = new List<ModelSection>();

        // Opening symbols are computed once per perspective and reused for every line. Exterior
        // uses Front and interior uses Back, matching the perspectives passed to the cut helpers
        // below.
        OpeningSymbolFactory openingSymbolFactory = new OpeningSymbolFactory(construction);
        IReadOnlyList<OpeningSymbol> openingSymbolsExterior = openingSymbolFactory.CreateOpeningSymbols(SectionPerspective.Front);
        IReadOnlyList<OpeningSymbol> openingSymbolsInterior = openingSymbolFactory.CreateOpeningSymbols(SectionPerspective.Back);

        foreach (CrossSectionLine crossSectionLine in crossSectionLineContainer.Items)
        {
            ModelSection modelSectionIncompleteExterior = CreateIncompleteCut(crossSectionLine, SectionPerspective.Front, fileCreator, archive);
            modelSections.Add(modelSectionIncompleteExterior);

            ModelSection modelSectionCompleteExterior = CreateCompleteCut(crossSectionLine, openingSymbolsExterior, SectionPerspective.Front, fileCreator, archive);
            modelSections.Add(modelSectionCompleteExterior);

            ModelSection modelSectionIncompleteInterior = CreateIncompleteCut(crossSectionLine, SectionPerspective.Back, fileCreator, archive);
            modelSections.Add(modelSectionIncompleteInterior);

            ModelSection modelSectionCompleteInterior = CreateCompleteCut(crossSectionLine, openingSymbolsInterior, SectionPerspective.Back, fileCreator, archive);
            modelSections.Add(modelSectionCompleteInterior);
        }

        // The creator hands back two memory streams that this method then owns. The using blocks
        // dispose them once their bytes are copied into the OBJ and MTL entries.
        fileCreator.CreateObjMtl(SimpleAsBimFileTree.WavefrontComplete, out MemoryStream objWriteStream, out MemoryStream mtlWriteStream);
        using (objWriteStream)
        using (mtlWriteStream)
        {
            using (Stream objStream = archive.CreateEntry(SimpleAsBimFileTree.ObjPath, CompressionLevel.Fastest).Open())
                objWriteStream.CopyTo(objStream);

            using (Stream mtlStream = archive.CreateEntry(SimpleAsBimFileTree.MtlPath, CompressionLevel.Fastest).Open())
                mtlWriteStream.CopyTo(mtlStream);
        }

        // The path arguments are the same SimpleAsBimFileTree constants used for the entries
        // above, so every reference in the index names an entry that exists in the archive.
        SimpleAsBimXmlContent simpleAsBimXmlContent = new SimpleAsBimXmlContent(
            SimpleAsBimFileTree.ConstructionXmlPath,
            SimpleAsBimFileTree.Construction3DXmlPath,
            fenestrationGdxResult,
            fenestrationElements,
            SimpleAsBimFileTree.Colored2DFrontViewPath,
            SimpleAsBimFileTree.Plain2DFrontViewPath,
            SimpleAsBimFileTree.Colored2DBackViewPath,
            SimpleAsBimFileTree.Plain2DBackViewPath,
            SimpleAsBimFileTree.Elevation2DFrontDetailViewPath,
            detailFrontOrigin,
            SimpleAsBimFileTree.Elevation2DBackDetailViewPath,
            detailBackOrigin,
            SimpleAsBimFileTree.Elevation2DFrontSimpleViewPath,
            simpleFrontOrigin,
            SimpleAsBimFileTree.Elevation2DBackSimpleViewPath,
            simpleBackOrigin,
            SimpleAsBimFileTree.ObjPath,
            SimpleAsBimFileTree.MtlPath,
            modelSections);

        // This has to come after every other step, because it needs the DXF origins and the full
        // model section list.
        XDocument simpleAsBimXDocument = fileCreator.CreateElleliaFileXDocument(simpleAsBimXmlContent);
        using (Stream stream = archive.CreateEntry(SimpleAsBimFileTree.SimpleAsBimEntryPath, CompressionLevel.Fastest).Open())
            simpleAsBimXDocument.Save(stream);

        // Parses the meta information back from the document that was written, rather than from a
        // separate source.
        SimpleAsBimMetaInformation metaInformation = SimpleAsBimMetaInformation.FromXElement(metaInformationDocument.Root);

        // The result is built while the archive is still open. The archive is disposed and flushed
        // only when the method returns.
        return new SimpleAsBimFileInformation(constructionXDocument.Root, construction3DXDocument.Root, metaInformation);
    }

    /// <summary>
    /// Writes the DXF cut without openings for one line and perspective. Front maps to the exterior
    /// paths and Back to the interior paths, and the line's alignment picks the vertical or
    /// horizontal variant. The bounds output is discarded, and the section carries no swing layers.
    /// </summary>
    private static ModelSection CreateIncompleteCut(CrossSectionLine crossSectionLine, SectionPerspective perspective, SimpleAsBimFileDocumentCreator documentCreator, ZipArchive archive)
    {
        bool isVertical = crossSectionLine.Alignment == Alignment.Vertical;

        string incompletePath;
        if (perspective == SectionPerspective.Front)
            incompletePath = isVertical ? SimpleAsBimFileTree.VerticalExteriorCutIncompletePath : SimpleAsBimFileTree.HorizontalExteriorCutIncompletePath;
        else
            incompletePath = isVertical ? SimpleAsBimFileTree.VerticalInteriorCutIncompletePath : SimpleAsBimFileTree.HorizontalInteriorCutIncompletePath;

        DxfDocument dxfIncompleteDocument = documentCreator.CreateModelSectionDxfDocument(crossSectionLine, false, perspective, out Rectangle2 _, out Vector2 dxfIncompleteOrigin);
        using (Stream stream = archive.CreateEntry(incompletePath, CompressionLevel.Fastest).Open())
            dxfIncompleteDocument.Save(stream);

        // False marks the cut as incomplete. The empty bounds and the four nulls mean that no door
        // or window swing data is attached.
        return new ModelSection(incompletePath, dxfIncompleteOrigin, crossSectionLine, perspective, false, Rectangle2.Empty, null, null, null, null);
    }

    /// <summary>
    /// Writes the complete DXF cut for one line and perspective, and adds door or window swing
    /// layers when the line is horizontal and symbols of that kind exist. The factory or
    /// constructor it returns through depends on which of the two layers was written.
    /// </summary>
    private static ModelSection  CreateCompleteCut(
        CrossSectionLine crossSectionLine, 
        IReadOnlyList<OpeningSymbol> opensingSymbols, 
        SectionPerspective perspective, 
        SimpleAsBimFileDocumentCreator documentCreator, 
        ZipArchive archive)
    {
        bool isVertical = crossSectionLine.Alignment == Alignment.Vertical;

        string completePath;
        string doorSwingClPath;
        string windowSwingClPath;
        // The swing paths are always the horizontal variants, because swing layers are only
        // written for horizontal lines (see hasDoors and hasWindows).
        if (perspective == SectionPerspective.Front)
        {
            completePath = isVertical ? SimpleAsBimFileTree.VerticalExteriorCutCompletePath : SimpleAsBimFileTree.HorizontalExteriorCutCompletePath;
            doorSwingClPath = SimpleAsBimFileTree.DoorOpeningIndicatorHorizontalExteriorCutCompletePath;
            windowSwingClPath = SimpleAsBimFileTree.WindowOpeningIndicatorHorizontalExteriorCutCompletePath;

        }  else
        {
            completePath = isVertical ? SimpleAsBimFileTree.VerticalInteriorCutCompletePath : SimpleAsBimFileTree.HorizontalInteriorCutCompletePath;
            doorSwingClPath = SimpleAsBimFileTree.DoorOpeningIndicatorHorizontalInteriorCutCompletePath;
            windowSwingClPath = SimpleAsBimFileTree.WindowOpeningIndicatorHorizontalInteriorCutCompletePath;
        }

        // True requests the complete cut. The door opening bounds reported here are passed on to
        // every section that has a swing layer.
        DxfDocument dxfCompleteDocument = documentCreator.CreateModelSectionDxfDocument(crossSectionLine, true, perspective, out Rectangle2 doorOpeningBounds, out Vector2 dxfCompleteOrigin);
        using (Stream stream = archive.CreateEntry(completePath, CompressionLevel.Fastest).Open())
            dxfCompleteDocument.Save(stream);

        // Splits the symbols by sash classification. Symbols that are neither Door nor Window are
        // ignored.
        List<OpeningSymbol> doorOpeningSymbols = opensingSymbols.Where(openingSymbol => openingSymbol.SashClassification == SashClassification.Door).ToList();
        List<OpeningSymbol> windowOpeningSymbols = opensingSymbols.Where(openingSymbol => openingSymbol.SashClassification == SashClassification.Window).ToList();

        // A vertical line never gets swing layers, even when opening symbols exist.
        bool hasDoors = doorOpeningSymbols.Count != 0 && crossSectionLine.Alignment == Alignment.Horizontal;
        bool hasWindows = windowOpeningSymbols.Count != 0 && crossSectionLine.Alignment == Alignment.Horizontal;

        // With no swing layer, the section matches the incomplete one except that its flag is true
        // and it points at the complete cut.
        if (!hasDoors && !hasWindows)
        {
            return new ModelSection(
                completePath,
                dxfCompleteOrigin,
                crossSectionLine,
                perspective,
                true,
                Rectangle2.Empty,
                null,
                null,
                null,
                null);
        }

        // Each swing DXF entry is written only for the kind that is present, so the archive holds
        // no empty swing entries.
        if (hasDoors)
        {
            DxfDocument dxfClDocument = documentCreator.CreateOpeningSwingSymbolDxfDocument(doorOpeningSymbols, perspective);
            using (Stream stream = archive.CreateEntry(doorSwingClPath, CompressionLevel.Fastest).Open())
                dxfClDocument.Save(stream);
        }

        if (hasWindows)
        {
            DxfDocument windowClDocument = documentCreator.CreateOpeningSwingSymbolDxfDocument(windowOpeningSymbols, perspective);
            using (Stream stream = archive.CreateEntry(windowSwingClPath, CompressionLevel.Fastest).Open())
                windowClDocument.Save(stream);
        }

        // Four cases remain: neither kind (already returned above), doors only, windows only, and
        // both.
        if (hasDoors && !hasWindows)
        {
            return ModelSection.CreateWithDoorSwing(
                completePath,
                dxfCompleteOrigin,
                crossSectionLine,
                perspective,
                doorOpeningBounds,
                doorSwingClPath,
                doorOpeningSymbols);
        }

        // Here hasWindows must be true, since the case with neither kind returned earlier. The
        // window section also receives the bounds from the complete cut.
        if (!hasDoors)
        {
            return ModelSection.CreateWithWindowSwing(
                completePath,
                dxfCompleteOrigin,
                crossSectionLine,
                perspective,
                doorOpeningBounds,
                windowSwingClPath,
                windowOpeningSymbols);
        }

        // Both kinds are present, so the section references both swing entries and both symbol
        // lists.
        return new ModelSection(
            completePath,
            dxfCompleteOrigin,
            crossSectionLine,
            perspective,
            true,
            doorOpeningBounds,
            doorSwingClPath,
            doorOpeningSymbols,
            windowSwingClPath,
            windowOpeningSymbols);
    }
}
