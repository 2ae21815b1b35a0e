/*
 * Builds the data for a PDF overview report of one construction and writes that report.
 * CreateOverviewModel renders a preview image and an elevation image and runs the heat-transfer
 * calculation. It turns the section numbers from the elevation pass into cross-section drawings
 * and collects profile, glass and panel entries into captioned groups with formatted area, length
 * and U or Psi strings. The settable properties steer these passes, so they must be set before
 * that call. ExportReport then binds the finished model to an OverviewReport and saves it as PDF,
 * with numeric values rounded upward by CeilingRound before formatting.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Colors;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Exchange.Report.Model;
using Telmelia.BIM.ELLELIA.Exchange.Report.Report;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using static Telmelia.Framework.Translation.GlobalTranslation;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Exchange.Report.Controller
{
    /// <summary>
    /// Holds one construction and its cross-section lines for its lifetime, and every model it
    /// builds reads their state at the time of the call.
    /// </summary>
    public sealed class OverviewController
    {
        /// <summary>
        /// Only passed on to the model as a display flag; CreateOverviewModel runs the
        /// heat-transfer calculation whatever its value.
        /// </summary>
        public bool HeatTransferCalculation { get; set; } = true;
        public bool ExportPositionImage { get; set; } = true;
        /// <summary>
        /// Also gates section numbers in the elevation render, so with false no drawing numbers are
        /// drawn there.
        /// </summary>
        public bool ExportSectionCuts { get; set; } = true;
        /// <summary>
        /// Passed to both render passes; only the value Inside sets the model's InteriorPerspective
        /// flag.
        /// </summary>
        public SectionPerspective SectionPerspective { get; set; }

        public SymbolView SymbolView { get; set; }

        public string BrandingManufacturer { get; set; }

        public string BrandingHomepageUrl { get; set; }

        private readonly Construction _construction;
        private readonly CrossSectionLineContainer _crossSectionLineContainer;

        /// <summary>
        /// Both arguments are required; null throws ArgumentNullException.
        /// </summary>
        public OverviewController(Construction construction, CrossSectionLineContainer crossSectionLineContainer)
        {
            this._construction = construction ?? throw new ArgumentNullException(nameof(construction));
            this._crossSectionLineContainer = crossSectionLineContainer ?? throw new ArgumentNullException(nameof(crossSectionLineContainer));
        }

        /// <summary>
        /// Each call returns a new model whose bitmaps the caller owns and must release through
        /// OverviewModel.Dispose.
        /// </summary>
        public OverviewModel CreateOverviewModel()
        {

            // Preview pass draws symbols only, with no section numbers and no measure lines, and
            // is exported at 1000 x 1000.
            RenderElementExporterResult renderElementExporterResult = this.CreateRenderElementExporterResult(true, false, false);

            // Elevation pass adds measure lines and section numbers. Its SectionNumbers map drives
            // the cross-section drawings below, so the numbers shown in the elevation image match
            // each drawing's number.
            RenderElementExporterResult renderElementExporterResultElevation = this.CreateRenderElementExporterResult(true, true, true);

            // This one result supplies the total U value and area here and the per-group values in
            // CreateElementEntryGroups.
            HeatTransferValue heatTransferValue = new HeatTransferValueCalculator(this._construction).Calculate();
            // The frame string is built from the absolute width and height, e.g. X 1230 and Y 1480
            // give "1230 x 1480".
            Vector2 size = this._construction.Size.CalculateAbsolutes().GetSize();

            ElevationGridPayload elevationGridPayload = this._construction.ElevationGridPayload;
            IDataAccessor dataAccessor = elevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;

            ColorSelectionLock colorSelectionLock = _construction.ColorSelection.ColorSelectionLock;

            // ToList runs the lazy CreateCrossSectionDatas iterator now, so every cross-section
            // bitmap is rendered before the model is filled.
            List<CrossSectionData> crossdata = CreateCrossSectionDatas(dataAccessor, renderElementExporterResultElevation.SectionNumbers).ToList();
            List<ElementEntryGroup> groupsEntries = CreateElementEntryGroups(dataAccessor, heatTransferValue).ToList();

            // Comment and description are shown only when non-empty. ShowCompleteColor holds only
            // for lock None, ShowPerspectiveColor for ColorInvertPerspective and
            // SeparatedColorsInvertPerspective, and ShowSeparatedColor only for the latter.
            // UwValue goes through TrimmedUValue, so 1.23 becomes 1.3, and TotalArea is rounded up
            // at three decimals, so 2.4561 becomes 2.457 m².
            OverviewModel overviewModel = new OverviewModel
            {
                BrandingManufacturer = this.BrandingManufacturer,
                BrandingHomepageUrl = this.BrandingHomepageUrl,
                PositionName = elevationGridPayload.ElevationInformation.GetNameOrDefault(),
                Serie = elevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.SeriesAlias,
                Suite = elevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Name,
                ProfileColorOutside = GetModelColorString(ColorSelectionType.Outside),
                ProfileColorInside = GetModelColorString(ColorSelectionType.Inside),
                InsertionColorInside = GetModelColorString(ColorSelectionType.InsertionInside),
                InsertionColorOutside = GetModelColorString(ColorSelectionType.InsertionOutside),
                Frame = size.X.ToString() + " x " + size.Y.ToString(),
                PreviewImage = ImageFactory.ExportAsBitmap(renderElementExporterResult.RenderElements, 1000, 1000),
                ElevationImage = ImageFactory.ExportAsBitmap(renderElementExporterResultElevation.RenderElements, 1500, 1500),
                UwValue = TrimmedUValue(heatTransferValue.UValue).ToString() + " W/(m²K)",
                TotalArea = CeilingRound(heatTransferValue.AreaTotal, 3).ToString() + " m²",
                ExportCuts = this.ExportSectionCuts,
                ExportPositionImage = this.ExportPositionImage,
                InteriorPerspective = this.SectionPerspective == SectionPerspective.Inside,
                HeatTransferCalculation = this.HeatTransferCalculation,
                Comment = elevationGridPayload.ElevationInformation.Comment,
                Description = elevationGridPayload.ElevationInformation.Description,
                ShowComment = !string.IsNullOrEmpty(elevationGridPayload.ElevationInformation.Comment),
                ShowDescription = !string.IsNullOrEmpty(elevationGridPayload.ElevationInformation.Description),
                ShowCompleteColor = colorSelectionLock == ColorSelectionLock.None,
                ShowPerspectiveColor = colorSelectionLock == ColorSelectionLock.ColorInvertPerspective ||
                                       colorSelectionLock == ColorSelectionLock.SeparatedColorsInvertPerspective,
                ShowSeparatedColor = colorSelectionLock == ColorSelectionLock.SeparatedColorsInvertPerspective
            };

            // Groups and cross sections are added after construction because those list properties
            // have no setter.
            overviewModel.ElementEntryGroups.AddRange(groupsEntries);
            overviewModel.CrossSectionDatas.AddRange(crossdata);

            return overviewModel;
        }

        /// <summary>
        /// Builds a fresh exporter on every call. Cross-section lines are never drawn, and section
        /// numbers are drawn only when both the argument and ExportSectionCuts are true.
        /// </summary>
        private RenderElementExporterResult CreateRenderElementExporterResult(bool createSymbols, bool createSectionsNumbers, bool createMeasureLines)
        {
            return new RenderElementExporter(this._construction, this._crossSectionLineContainer)
            {
                CreateSectionNumbers = createSectionsNumbers && this.ExportSectionCuts,
                CreateSymbols = createSymbols,
                CreateMeasureLines = createMeasureLines,
                CreateCrossSectionLines = false
            }.GetRenderElements(this.SectionPerspective, this.SymbolView);
        }

        /// <summary>
        /// Writes the PDF straight from a model, with the paper kind applied before export. The
        /// report is disposed afterwards, but the model and its bitmaps are not.
        /// </summary>
        public static void ExportReport(OverviewModel overviewModel, System.Drawing.Printing.PaperKind paperKind, string filename)
        {
            if (overviewModel == null)
            {
                throw new ArgumentNullException(nameof(overviewModel));
            }

            if (filename == null)
            {
                throw new ArgumentNullException(nameof(filename));
            }

            using (var report = new OverviewReport())
            {
                // A one-element array makes the single model the report's whole data source.
                report.DataSource = new[] { overviewModel };
                report.PaperKind = paperKind;
                report.ExportToPdf(filename);
            }
        }

        /// <summary>
        /// Formats the colour chosen for one selection slot as its name plus hex RGB, e.g. R 255, G
        /// 128, B 0 give "Name (#FF8000)". The alpha channel is dropped, and an unset slot yields
        /// ColorDefaults.TextWithoutColor.
        /// </summary>
        private string GetModelColorString(ColorSelectionType colorSelectionType)
        {
            ModelColor modelColor = this._construction.ColorSelection[colorSelectionType];

            if (modelColor == null)
            {
                return ColorDefaults.TextWithoutColor;
            }

            System.Drawing.Color color = modelColor.DatabaseColor.Color;

            return string.Format("{0} (#{1:X2}{2:X2}{3:X2})", modelColor.DisplayableName, color.R, color.G, color.B);
        }

        /// <summary>
        /// Lazily yields one drawing per numbered section, in ascending order of drawing number.
        /// </summary>
        private IEnumerable<CrossSectionData> CreateCrossSectionDatas(IDataAccessor dataAccessor, IReadOnlyDictionary<Section, int> sectionNumbers)
        {

            foreach (var item in sectionNumbers.OrderBy(kvp => kvp.Value))
            {
                // All blocks the section references are transformed and flattened into one list of
                // block render elements with a zero depth span.
                var crossSectionRenderElements = BlockTransformer.GetBlocksTransformed(dataAccessor, item.Key.BlockRefs).Values
                .SelectMany(block => block.Elements)
                .Select(sectionBlockElement => new BlockRenderElement(sectionBlockElement, DepthSpan.Zero, 5f, false))
                .ToList();

                // The image is rendered by scale rather than at a fixed pixel size, so the bitmap
                // size follows the section's geometry.
                var crossSectionBitmap = ImageFactory.ExportAsBitmapByScale(crossSectionRenderElements, 5, 10);

                // The main profile and both side profiles supply the newline-joined names and
                // descriptions; the entries the method returns are discarded here.
                CreateProfileEntries(dataAccessor, new[] { item.Key.Profile, item.Key.Side1.Profile, item.Key.Side2.Profile }, out string profile, out string profileDescription);

                // Total width is printed with no decimals, e.g. 87.6 gives "88 mm".
                string viewWidth = item.Key.GetTotalWidth().ToString("F0") + " mm";

                yield return new CrossSectionData(
                    description: profileDescription,
                    profile: profile,
                    viewWidth: viewWidth,
                    bitmap: crossSectionBitmap,
                    drawingNumber: item.Value.ToString());
            }
        }

        /// <summary>
        /// Groups come out in the order profiles, glass, glass spacer, panel, panel spacer, and a
        /// kind with no entries adds no group.
        /// </summary>
        private IReadOnlyList<ElementEntryGroup> CreateElementEntryGroups(IDataAccessor dataAccessor, HeatTransferValue heatTransferValue)
        {
            List<ElementEntryGroup> groups = new List<ElementEntryGroup>();

            // These sets use ElementEntryComparer to keep one entry per caption, so a profile or
            // filling used many times is listed once.
            HashSet<ElementEntry> profileEntries = new HashSet<ElementEntry>(new ElementEntryComparer());

            HashSet<ElementEntry> glassEntries = new HashSet<ElementEntry>(new ElementEntryComparer());
            HashSet<ElementEntry> panelEntries = new HashSet<ElementEntry>(new ElementEntryComparer());

            foreach (IReadOnlyGridElement gridElement in this._construction.RootGrid.Elements)
            {
                // Edges carry section payloads, and the continue keeps an edge from also being
                // tested as a surface.
                if (gridElement is Edge frameEdge)
                {
                    Section section = frameEdge.TypifyPayload<SectionGridPayload>(false).SectionInstance.Section;

                    foreach (ElementEntry item in CreateProfileEntries(dataAccessor, new[] { section.Profile, section.Side1.Profile, section.Side2.Profile }, out _, out _))
                    {
                        profileEntries.Add(item);
                    }

                    continue;
                }

                if (gridElement is Surface surface)
                {
                    Filling filling = surface.TypifyPayload<InsertionGridPayload>(false).Filling;

                    // The user caption wins; the generated caption is used when the user caption
                    // is null or empty.
                    string fillingName = string.IsNullOrEmpty(filling.UserCaption) ? filling.GeneratedCaption : filling.UserCaption;

                    // Fillings of any other type are not listed.
                    switch (filling.FillingType)
                    {
                        case FillingType.Glass:
                        {
                            glassEntries.Add(new ElementEntry(fillingName));
                            break;
                        }
                        case FillingType.Panel:
                        {
                            panelEntries.Add(new ElementEntry(fillingName));
                            break;
                        }
                    }
                }
            }

            // The profile group gets its area rounded up at three decimals and its value trimmed
            // like a U value.
            if (profileEntries.Count > 0)
            {
                string profileGroupName = Instance.Tx("Profile", 900, 642);

                string profileAreaLengthString = CeilingRound(heatTransferValue.AreaProfile, 3).ToString() + " m²";
                string profilePsiUString = TrimmedUValue(heatTransferValue.ValueProfile).ToString() + " W/(m²K)";

                groups.Add(new ElementEntryGroup(profileGroupName, profileEntries.ToList(), profileAreaLengthString, profilePsiUString));
            }

            // True only when glass and panel areas are both nonzero. In that case each spacer
            // header gets its group name appended, so the two spacer rows can be told apart.
            bool glassValuesVisible = !heatTransferValue.FillingGlass.Area.AlmostEqual(0d)
                                   && !heatTransferValue.FillingPanel.Area.AlmostEqual(0d);

            string glassGroupName = Instance.Tx("Gläser", 900, 641);
            groups.AddRange(this.CreateFillingElementEntry(glassEntries, heatTransferValue.FillingGlass, glassGroupName, glassValuesVisible));

            string panelGroupName = Instance.Tx("Paneele", 900, 780);

            groups.AddRange(this.CreateFillingElementEntry(panelEntries, heatTransferValue.FillingPanel, panelGroupName, glassValuesVisible));

            return groups;
        }

        /// <summary>
        /// For each id above zero, loads the block and records its name, its description and an
        /// entry "Name (Description)"; zero and negative ids are skipped. The out strings join the
        /// collected values with newlines and are empty when no id qualifies.
        /// </summary>
        private static IReadOnlyList<ElementEntry> CreateProfileEntries(IDataAccessor dataAccessor, int[] profileIds, out string name, out string description)
        {
            List<string> profileNames = new List<string>();
            List<string> profileDescriptions = new List<string>();

            List<ElementEntry> profileCaptions = new List<ElementEntry>();

            foreach (int profileId in profileIds)
            {
                if (profileId > 0)
                {
                    Block profileBlock = dataAccessor.GetBlockBy(profileId);
                    profileNames.Add(profileBlock.Name);
                    profileDescriptions.Add(profileBlock.Description);
                    profileCaptions.Add(new ElementEntry(profileBlock.Name + " (" + profileBlock.Description + ")"));
                }
            }

            name = string.Join(Environment.NewLine, profileNames);
            description = string.Join(Environment.NewLine, profileDescriptions);

            return profileCaptions;
        }

        /// <summary>
        /// Yields nothing for an empty collection. Otherwise it yields the filling group with area
        /// and U value, then a spacer group with no entries that carries spacer length and Psi.
        /// </summary>
        private IEnumerable<ElementEntryGroup> CreateFillingElementEntry(IReadOnlyCollection<ElementEntry> elementEntries, HeatTransferFillingValue fillingValue,
            string groupName, bool valueHeaderOnPsi)
        {
            if (elementEntries.Count == 0)
            {
                yield break;
            }

            string areaString = CeilingRound(fillingValue.Area, 3).ToString() + " m²";
            string uValueString = TrimmedUValue(fillingValue.UValue).ToString() + " W/(m²K)";
            yield return new ElementEntryGroup(groupName, elementEntries.ToList(), areaString, uValueString);

            string spacerHeader = Instance.Tx("Randverbund", 900, 753);
            // Psi always shows three decimals, e.g. 0.04 gives "0.040".
            string psiValueString = fillingValue.Psi.ToString("0.000") + " W/(m K)";
            // The stored spacer length is divided by 1000 and rounded up at three decimals: 5432.1
            // gives 5.4321 and then 5.433 m.
            string spacerLengthString = CeilingRound(fillingValue.SpacerLength / 1000, 3).ToString() + " m";

            if (valueHeaderOnPsi)
            {
                spacerHeader += " (" + groupName + ")";
            }

            yield return new ElementEntryGroup(spacerHeader, new List<ElementEntry>(), spacerLengthString, psiValueString);
        }

        /// <summary>
        /// Values below 1 keep two decimals and the rest keep one, both rounded up: 0.873 gives
        /// 0.88 and 1.23 gives 1.3.
        /// </summary>
        private static double TrimmedUValue(double uValue)
        {
            return uValue < 1d ? CeilingRound(uValue, 2) : CeilingRound(uValue, 1);
        }

        /// <summary>
        /// Rounds up, not to nearest, by scaling by 10^decimals, taking the ceiling and scaling
        /// back: 1.2341 with 3 decimals gives 1234.1, then 1235, then 1.235. Negative values move
        /// toward zero.
        /// </summary>
        private static double CeilingRound(double value, int decimals)
        {
            double decimalsOffset = Math.Pow(10, decimals);
            return Math.Ceiling(value * decimalsOffset) / decimalsOffset;
        }
    }
}
