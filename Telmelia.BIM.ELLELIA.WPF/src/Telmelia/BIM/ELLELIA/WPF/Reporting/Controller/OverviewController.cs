/*
 * Builds an OverviewModel from a Construction and writes it to a PDF report. CreateOverviewModel
 * renders the construction twice: a plain preview, and an elevation that carries section numbers
 * and measure lines. It also computes heat-transfer values and turns the numbered sections into
 * cross-section drawings. It then collects profiles, glass and panels into labelled groups.
 * SectionPerspective, SymbolView and ExportSectionCuts are read during rendering, so they must be
 * set before CreateOverviewModel is called. The static ExportReport then takes the finished model,
 * binds it as the report's only data record and writes the PDF file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Exchange;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.WPF.Reporting.Model;
using Telmelia.BIM.ELLELIA.WPF.Reporting.Report;
using Telmelia.BIM.Shared.Math;
using Telmelia.Framework.Translation;
using Color = System.Drawing.Color;

namespace Telmelia.BIM.ELLELIA.WPF.Reporting.Controller;

/// <summary>
/// Verwaltung von <see cref="OverviewReport"/>.
/// </summary>
public sealed class OverviewController
{
    /// <summary>
    /// Source of geometry, colours, grid elements and payloads for every part of the model.
    /// </summary>
    private readonly Construction _construction;
    /// <summary>
    /// Passed to each RenderElementExporter that this controller creates.
    /// </summary>
    private readonly CrossSectionLineContainer _crossSectionLineContainer;

    /// <summary>
    /// Soll der Wärmeübergang berechnet werden?
    /// </summary>
    public bool HeatTransferCalculation { get; set; } = true;

    /// <summary>
    /// Position exportieren.
    /// </summary>
    public bool ExportPositionImage { get; set; } = true;

    /// <summary>
    /// Schnital exportieren.
    /// </summary>
    public bool ExportSectionCuts { get; set; } = true;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="OverviewController"/>-Klasse.
    /// </summary>
    /// <param name="construction">Konstruktion.</param>
    /// <param name="crossSectionLineContainer">Schnitt-Linien.</param>
    public OverviewController(
        Construction construction,
        CrossSectionLineContainer crossSectionLineContainer)
    {
        // Both dependencies are checked here, so the other members never null-check them.
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _crossSectionLineContainer = crossSectionLineContainer ?? throw new ArgumentNullException(nameof(crossSectionLineContainer));
    }

    /// <summary>
    /// Innen oder Außen.
    /// </summary>
    public SectionPerspective SectionPerspective { get; set; }

    /// <summary>
    /// Ansicht.
    /// </summary>
    public SymbolView SymbolView { get; set; }

    /// <summary>
    /// Firmenname.
    /// </summary>
    public string BrandingManufacturer { get; set; }

    /// <summary>
    /// Firmen-Homepage.
    /// </summary>
    public string BrandingHomepageUrl { get; set; }

    /// <summary>
    /// Erstellt ein <see cref="OverviewModel"/> auf Basis der <see cref="Construction"/>.
    /// </summary>
    /// <returns>Model.</returns>
    public OverviewModel CreateOverviewModel()
    {
        // The preview omits section numbers and measure lines and is rasterised at 1000 x 1000.
        RenderElementExporterResult previewExport = CreateRenderElementExporterResult(createSymbols: true, createSectionsNumbers: false, createMeasureLines: false);
        // The elevation is rasterised at 1500 x 1500, and its SectionNumbers map also drives the
        // cross-section pages built below.
        RenderElementExporterResult elevationExport = CreateRenderElementExporterResult(createSymbols: true, createSectionsNumbers: true, createMeasureLines: true);
        // Heat transfer is computed in every case; HeatTransferCalculation is only copied into the
        // model.
        HeatTransferValue heatTransferValue = HeatTransferValueCalculator.Calculate(_construction);

        // Absolute size gives the frame text, e.g. X = 1230, Y = 1480 becomes "1230 x 1480".
        Vector2 elevationSize = _construction.Size.CalculateAbsolutes().GetSize();
        ElevationGridPayload elevationGridPayload = _construction.ElevationGridPayload;
        IDataAccessor dataAccessor = elevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;
        ColorSelectionLock colorSelectionLock = _construction.ColorSelection.ColorSelectionLock;
        // ToList runs the lazy iterator now, so all section bitmaps exist before the model is
        // returned.
        List<CrossSectionData> crossSectionDatas = CreateCrossSectionDatas(dataAccessor, elevationExport.SectionNumbers).ToList();
        List<ElementEntryGroup> elementEntryGroups = CreateElementEntryGroups(dataAccessor, heatTransferValue).ToList();

        // The colour flags follow the lock. None shows only the complete colour. Perspective shows
        // the perspective colours. Filling sets both ShowPerspectiveColor and ShowSeparatedColor.
        var overviewModel = new OverviewModel
        {
            BrandingManufacturer = BrandingManufacturer,
            BrandingHomepageUrl = BrandingHomepageUrl,
            PositionName = elevationGridPayload.ElevationInformation.GetNameOrDefault(),
            Serie = elevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.SeriesAlias,
            Suite = elevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Name,
            ProfileColorOutside = GetModelColorString(ColorSelectionType.EnvironmentOutside),
            ProfileColorInside = GetModelColorString(ColorSelectionType.EnvironmentInside),
            InsertionColorInside = GetModelColorString(ColorSelectionType.FillingEnvironmentInside),
            InsertionColorOutside = GetModelColorString(ColorSelectionType.FillingEnvironmentOutside),
            Frame = $"{elevationSize.X} x {elevationSize.Y}",
            PreviewImage = ImageFactory.ExportAsBitmap(previewExport.RenderElements, 1000, 1000),
            ElevationImage = ImageFactory.ExportAsBitmap(elevationExport.RenderElements, 1500, 1500),
            UwValue = heatTransferValue.UValueText,
            TotalArea = heatTransferValue.AreaTotalText,
            ExportCuts = ExportSectionCuts,
            ExportPositionImage = ExportPositionImage,
            InteriorPerspective = SectionPerspective == SectionPerspective.Interior,
            HeatTransferCalculation = HeatTransferCalculation,
            Comment = elevationGridPayload.ElevationInformation.Comment,
            Description = elevationGridPayload.ElevationInformation.Description,
            ShowComment = !string.IsNullOrEmpty(elevationGridPayload.ElevationInformation.Comment),
            ShowDescription = !string.IsNullOrEmpty(elevationGridPayload.ElevationInformation.Description),
            ShowCompleteColor = colorSelectionLock == ColorSelectionLock.None,
            ShowPerspectiveColor = colorSelectionLock == ColorSelectionLock.Perspective || colorSelectionLock == ColorSelectionLock.Filling,
            ShowSeparatedColor = colorSelectionLock == ColorSelectionLock.Filling,
        };
        // The group and cross-section lists are get-only on the model, so they are filled with
        // AddRange.
        overviewModel.ElementEntryGroups.AddRange(elementEntryGroups);
        overviewModel.CrossSectionDatas.AddRange(crossSectionDatas);
        return overviewModel;
    }

    /// <summary>
    /// Creates a fresh exporter for each call so that the preview and the elevation settings stay
    /// separate; cross-section lines are never drawn.
    /// </summary>
    private RenderElementExporterResult CreateRenderElementExporterResult(
        bool createSymbols,
        bool createSectionsNumbers,
        bool createMeasureLines)
    {
        var renderElementExporter = new RenderElementExporter(_construction, _crossSectionLineContainer)
        {
            CreateSectionNumbers = createSectionsNumbers && ExportSectionCuts,
            CreateSymbols = createSymbols,
            CreateMeasureLines = createMeasureLines,
            CreateCrossSectionLines = false
        };
        // Reads the current SectionPerspective and SymbolView at call time.
        return renderElementExporter.GetRenderElements(SectionPerspective, SymbolView);
    }

    /// <summary>
    /// Exportiert das <see cref="OverviewModel"/> als PDF.
    /// </summary>
    /// <param name="overviewModel">Overview model.</param>
    /// <param name="paperKind">Seitenformat.</param>
    /// <param name="filename">Dateiname.</param>
    public static void ExportReport(OverviewModel overviewModel, PaperKind paperKind, string filename)
    {
        // Only the model and the file name are checked; paperKind is passed on as given.
        if (overviewModel == null)
        {
            throw new ArgumentNullException(nameof(overviewModel));
        }

        if (filename == null)
        {
            throw new ArgumentNullException(nameof(filename));
        }

        // The report is disposed after export, but the model and its bitmaps stay owned by the
        // caller.
        using (var report = new OverviewReport())
        {
            // A one-element array makes the report render exactly one overview record.
            report.DataSource = new[] { overviewModel };
            report.PaperKind = paperKind;
            report.ExportToPdf(filename);
        }
    }

    /// <summary>
    /// Formats a selected colour as name plus RGB hex with alpha left out, e.g. R = 12, G = 160, B
    /// = 255 gives "Name (#0CA0FF)". If no colour is selected for that type, it returns
    /// ColorDefaults.TextWithoutColor.
    /// </summary>
    private string GetModelColorString(ColorSelectionType colorSelectionType)
    {
        ModelColor modelColor = _construction.ColorSelection[colorSelectionType];
        if (modelColor == null)
        {
            return ColorDefaults.TextWithoutColor;
        }

        Color color = modelColor.DatabaseColor.Color;
        return $"{modelColor.DisplayableName} (#{color.R:X2}{color.G:X2}{color.B:X2})";
    }

    /// <summary>
    /// Lazy iterator that yields one drawing per numbered section, in ascending order of section
    /// number.
    /// </summary>
    private IEnumerable<CrossSectionData> CreateCrossSectionDatas(IDataAccessor dataAccessor, IReadOnlyDictionary<Section, int> sectionNumbers)
    {
        foreach (KeyValuePair<Section, int> sectionNumberKeyValuePair in sectionNumbers.OrderBy(kvp => kvp.Value))
        {
            // Resolves the section's block references into transformed blocks and flattens all
            // their elements into one list.
            List<BlockElement> blockElements = BlockTransformer
                .GetBlocksTransformed(dataAccessor, sectionNumberKeyValuePair.Key.BlockRefs)
                .Values
                .SelectMany(block => block.Elements)
                .ToList();

            List<BlockRenderElement> profileRenderElements = blockElements
                .Select(sectionBlockElement =>
                    new BlockRenderElement(
                        sectionBlockElement,
                        DepthSpan.Zero,
                        5,
                        false))
                .ToList();

            // Each section drawing is rasterised by scale rather than at a fixed pixel size.
            Bitmap bitmap = ImageFactory.ExportAsBitmapByScale(profileRenderElements, 5, 10);

            // Main profile plus both side profiles. Missing ones are skipped, and the remaining
            // names and descriptions are joined line by line for the drawing's text.
            CreateProfileEntries(
                dataAccessor,
                new[]
                {
                    sectionNumberKeyValuePair.Key.Profile,
                    sectionNumberKeyValuePair.Key.Side1.Profile,
                    sectionNumberKeyValuePair.Key.Side2.Profile
                },
                out string profile,
                out string description);

            // "F0" rounds to whole millimetres, e.g. 1234.6 becomes "1235 mm".
            string sectionLength = sectionNumberKeyValuePair.Key.GetTotalWidth().ToString("F0") + " mm";

            yield return new CrossSectionData(description, profile, sectionLength, bitmap,
                sectionNumberKeyValuePair.Value.ToString());
        }
    }

    /// <summary>
    /// Returns groups in a fixed order. The profile group comes first when any profiles exist. It
    /// is followed by a glass group and its spacer group, then a panel group and its spacer group,
    /// each pair present only if that filling type occurs.
    /// </summary>
    private IReadOnlyList<ElementEntryGroup> CreateElementEntryGroups(IDataAccessor dataAccessor, HeatTransferValue heatTransferValue)
    {
        var elementEntryGroups = new List<ElementEntryGroup>();

        // Sets that compare entries by caption, so a profile or filling used by many grid elements
        // is listed once.
        var profileElementEntries = new HashSet<ElementEntry>(new ElementEntryComparer());
        var glassElementEntries = new HashSet<ElementEntry>(new ElementEntryComparer());
        var panelElementEntries = new HashSet<ElementEntry>(new ElementEntryComparer());
        // Only edges and surfaces contribute; any other grid element type falls through the switch
        // and is ignored.
        foreach (IReadableGridElement gridElement in _construction.RootGrid.Elements)
        {
            switch (gridElement)
            {
                case Edge edge:
                    {
                        Section section = edge.GetPayload<SectionGridPayload>().SectionInstance.Section;
                        // The joined name and description outputs are discarded here; only the
                        // individual entries are needed.
                        foreach (ElementEntry profileElementEntry in CreateProfileEntries(
                            dataAccessor,
                            new[] { section.Profile, section.Side1.Profile, section.Side2.Profile },
                            out _, out _))
                        {
                            profileElementEntries.Add(profileElementEntry);
                        }

                        continue;
                    }
                case Surface surface:
                    {
                        Filling filling = surface.GetPayload<InsertionGridPayload>().Filling;
                        // A user caption takes precedence; a null or empty one falls back to the
                        // generated caption.
                        var displayableName = string.IsNullOrEmpty(filling.UserCaption) ? filling.GeneratedCaption : filling.UserCaption;
                        // Filling types other than glass and panel add no entry.
                        switch (filling.FillingType)
                        {
                            case FillingType.Glass:
                                glassElementEntries.Add(new ElementEntry(displayableName));

                                break;
                            case FillingType.Panel:
                                panelElementEntries.Add(new ElementEntry(displayableName));
                                break;
                        }

                        break;
                    }
            }
        }

        // An empty profile group is left out rather than shown with values.
        if (profileElementEntries.Count > 0)
        {
            string caption = GlobalTranslation.Instance.Tx("Profile", tableId: 900, captionId: 642);
            elementEntryGroups.Add(new ElementEntryGroup(caption, profileElementEntries.ToList(), heatTransferValue.AreaProfileText, heatTransferValue.UValueProfileText));
        }

        // True only when both glass and panel areas are non-zero. In that case both spacer groups
        // exist and need the filling name in their caption to tell them apart.
        bool valueHeaderOnPsi = !heatTransferValue.FillingGlass.Area.AlmostZero() && !heatTransferValue.FillingPanel.Area.AlmostZero();
        var glassCaption = GlobalTranslation.Instance.Tx("Gläser", tableId: 900, captionId: 641);
        elementEntryGroups.AddRange(CreateFillingElementEntry(glassElementEntries, heatTransferValue.FillingGlass, glassCaption, valueHeaderOnPsi));

        var panelCaption = GlobalTranslation.Instance.Tx("Paneele", tableId: 900, captionId: 780);
        elementEntryGroups.AddRange(CreateFillingElementEntry(panelElementEntries, heatTransferValue.FillingPanel, panelCaption, valueHeaderOnPsi));

        return elementEntryGroups;
    }

    /// <summary>
    /// Builds one "Name (Description)" entry per valid profile id and joins the names and
    /// descriptions with newlines. For example, ids {A, 0, B} yield two entries and the name
    /// "A-name\nB-name". If every id is skipped, both outputs are empty strings.
    /// </summary>
    private static IReadOnlyList<ElementEntry> CreateProfileEntries(
        IDataAccessor dataAccessor,
        int[] profileIds,
        out string name,
        out string description)
    {
        var profileNames = new List<string>();
        var profileDescriptions = new List<string>();
        var elementEntries = new List<ElementEntry>();
        foreach (var profileId in profileIds)
        {
            // Ids of zero or below are treated as no profile and produce no entry.
            if (profileId <= 0)
            {
                continue;
            }

            Block profileBlock = dataAccessor.GetBlockBy(profileId);
            profileNames.Add(profileBlock.Name);
            profileDescriptions.Add(profileBlock.Description);
            elementEntries.Add(new ElementEntry($"{profileBlock.Name} ({profileBlock.Description})"));
        }

        name = string.Join(Environment.NewLine, profileNames);
        description = string.Join(Environment.NewLine, profileDescriptions);
        return elementEntries;
    }

    /// <summary>
    /// Yields nothing for an empty set. Otherwise it yields two groups: the filling group with its
    /// area and U-value, then an entry-less spacer group with spacer length and psi value.
    /// </summary>
    private IEnumerable<ElementEntryGroup> CreateFillingElementEntry(IReadOnlyCollection<ElementEntry> elementEntries, HeatTransferFillingValue fillingValue, string groupName, bool valueHeaderOnPsi)
    {
        if (elementEntries.Count == 0)
        {
            yield break;
        }

        yield return new ElementEntryGroup(groupName, elementEntries.ToList(), fillingValue.AreaText, fillingValue.UValueText);

        // Used only as the translation caption id of the spacer heading.
        const int spacerId = 753;
        string caption = GlobalTranslation.Instance.Tx("Randverbund", tableId: 900, captionId: spacerId);
        // For example, "Randverbund" becomes "Randverbund (Gläser)" when both filling types are
        // present.
        string spacerCaption = valueHeaderOnPsi ? $"{caption} ({groupName})" : caption;
        yield return new ElementEntryGroup(spacerCaption, new List<ElementEntry>(), fillingValue.SpacerLengthText, fillingValue.PsiValueText);
    }
}
