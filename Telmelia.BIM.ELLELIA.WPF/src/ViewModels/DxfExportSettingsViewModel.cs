/*
 * View-model for the DXF export settings and for the export itself. The constructor seeds three
 * settings from the stored user export settings, casting the stored integers to enums. A callback
 * writes each change back, so the choices persist. Export picks one of four builders from
 * DxfExport and saves the resulting netDxf document. The general view and section exports share
 * CreateCrossSectionBlocks. That method cuts the construction along a cross-section line and
 * transforms the blocks for the chosen alignment and perspective.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.DxfExport;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// The model of the settings export window.
/// </summary>
public sealed class DxfExportSettingsViewModel : FileExportSettingsViewModel
{
    private readonly ExportInformationsModel _exportInformationsModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="DxfExportSettingsViewModel"/> class.
    /// </summary>
    public DxfExportSettingsViewModel(ExportInformationsModel exportInformationsModel)
    {
        _exportInformationsModel = exportInformationsModel ?? throw new ArgumentNullException(nameof(exportInformationsModel));

        // The stored integers are cast without validation; an integer outside the enum only
        // surfaces later, for example as the ArgumentOutOfRangeException in CreateDxfDocument.
        PerspectiveView  = new ObservableObject<SectionPerspective>((SectionPerspective)exportInformationsModel.UserSettings.ExportSettings.DxfView, OnPerspectiveViewChanged);
        CompleteGlazing  = new ObservableObject<bool>(exportInformationsModel.UserSettings.ExportSettings.DxfGlass, OnCompleteGlazingChanged);
        DxfExport        = new ObservableObject<DxfExportTypes>((DxfExportTypes)exportInformationsModel.UserSettings.ExportSettings.DxfExport, OnDxfExportTypesChanged);
    }

    public ObservableObject<SectionPerspective> PerspectiveView { get; }

    public ObservableObject<DxfExportTypes> DxfExport { get; }

    public ObservableObject<bool> CompleteGlazing { get; }

    public bool ShowSectionOptions { get; set; }

    public string DxfOptionsText => GlobalTranslation.Instance.Tx("DXF-Einstellungen", TranslationKeys.Export.Dxf.Header);

    public string DxfExportTypesText => GlobalTranslation.Instance.Tx("Exportieren von", TranslationKeys.Export.Dxf.ExportTypes);

    public string GeneralViewText => GlobalTranslation.Instance.Tx("Gesamtansicht", TranslationKeys.Export.Dxf.GeneralView);

    public string ElevationText => GlobalTranslation.Instance.Tx("Position", TranslationKeys.Export.Dxf.Elevation);

    public string HorizontalSectionText => GlobalTranslation.Instance.Tx("Horizontalen Schnitt", TranslationKeys.Export.Dxf.HorizontalSection);

    public string VerticalSectionText => GlobalTranslation.Instance.Tx("Vertikalen Schnitt", TranslationKeys.Export.Dxf.VerticalSection);

    public string InteriorPerspectiveText => GlobalTranslation.Instance.Tx("Innenansicht", TranslationKeys.Export.Dxf.Interior);

    public string ExteriorPerspectiveText => GlobalTranslation.Instance.Tx("Außenansicht", TranslationKeys.Export.Dxf.Exterior);

    public string PerspectiveText => GlobalTranslation.Instance.Tx("Ansicht", TranslationKeys.Export.Dxf.Perspective);

    public string GlazingOptionsText => GlobalTranslation.Instance.Tx("Gläserdarstellung", TranslationKeys.Export.Dxf.GlassRepresentation);

    public string SplitGlassSizeText => GlobalTranslation.Instance.Tx("Gläser abgerissen", TranslationKeys.Export.Dxf.SplitGlassSize);

    public string ActualGlassSizeText => GlobalTranslation.Instance.Tx("Gläser vollständig", TranslationKeys.Export.Dxf.ActualGlassSize);

    // ========== [ FileExportSettingsViewModel ] ========== //

    public override void Export(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException(nameof(fileName));

        // The whole document is built in memory first; any exception from building or saving
        // propagates to the caller.
        netDxf.DxfDocument document = CreateDxfDocument();
        document.Save(fileName);
    }

    public override string CreateFilter(string recommendedName)
    {
        if (recommendedName == null)
            throw new ArgumentNullException(nameof(recommendedName));

        // Returns a file dialog filter in "description|pattern" form; for example, "Facade" gives
        // "DXF-Facade (*.dxf)|*.dxf".
        return $"DXF-{recommendedName} (*.dxf)|*.dxf";
    }

    /// <summary>
    /// The default extension.
    /// </summary>
    public override string DefaultExt => "*.dxf";

    // ========== [ Callbacks ] ========== //

    private void OnPerspectiveViewChanged(object sender, ObjectInterchangedArguments<SectionPerspective> arguments) =>
        _exportInformationsModel.UserSettings.ExportSettings.DxfView = (int)arguments.ReplacingObject;

    private void OnCompleteGlazingChanged(object sender, ObjectInterchangedArguments<bool> arguments) =>
        _exportInformationsModel.UserSettings.ExportSettings.DxfGlass = arguments.ReplacingObject;

    /// <summary>
    /// This is the only place that recomputes ShowSectionOptions here; Elevation is the one type
    /// that hides the section options.
    /// </summary>
    private void OnDxfExportTypesChanged(object sender, ObjectInterchangedArguments<DxfExportTypes> arguments)
    {
        // Save user settings.
        _exportInformationsModel.UserSettings.ExportSettings.DxfExport = (int)arguments.ReplacingObject;

        // Visible if the export type is HorizontalSection or VerticalSection or GeneralView.
        ShowSectionOptions = arguments.ReplacingObject is DxfExportTypes.VerticalSection or DxfExportTypes.HorizontalSection or DxfExportTypes.GeneralView;
        // ShowSectionOptions is a plain auto-property, so the binding is notified manually after
        // the value is set.
        OnPropertyChanged(nameof(ShowSectionOptions));
    }

    // ========== [ Export ] ========== //

    private netDxf.DxfDocument CreateDxfDocument()
    {
        // The export type is read at export time, so the last value selected in the view decides
        // which builder runs.
        switch (DxfExport.Value)
        {
            case DxfExportTypes.GeneralView:
                return ExportDxfGeneralView();
            case DxfExportTypes.HorizontalSection:
                // The section export uses the first cross-section line with the requested
                // alignment; LINQ First throws InvalidOperationException if the container has
                // none.
                return ExportDxfSection(Alignment.Horizontal);
            case DxfExportTypes.VerticalSection:
                return ExportDxfSection(Alignment.Vertical);
            case DxfExportTypes.Elevation:
                return ExportDxfElevation();
        }

        // Reached only for enum values outside the four handled cases, such as an unknown integer
        // restored from the settings.
        throw new ArgumentOutOfRangeException();
    }

    private netDxf.DxfDocument ExportDxfGeneralView()
    {
        // The general view exporter creates its own document, unlike the section and elevation
        // paths, which start from DxfDocumentFactory.
        DxfGeneralViewExporter exporter = new DxfGeneralViewExporter(_exportInformationsModel.Construction, _exportInformationsModel.CrossSectionLineContainer);

        // Blocks are grouped per cross-section line, one list entry per line, in the order the
        // container enumerates them.
        List<IReadOnlyList<Block>> horizontalSectionBlocksList = new List<IReadOnlyList<Block>>();
        List<IReadOnlyList<Block>> verticalSectionBlocksList   = new List<IReadOnlyList<Block>>();

        // Create cross section blocks
        foreach (CrossSectionLine crossSectionLineCurrent in _exportInformationsModel.CrossSectionLineContainer.Items)
        {
            IReadOnlyList<Block> blocks = CreateCrossSectionBlocks(crossSectionLineCurrent);

            switch (crossSectionLineCurrent.Alignment)
            {
                case Alignment.Vertical:
                    verticalSectionBlocksList.Add(blocks);
                    break;
                case Alignment.Horizontal:
                    horizontalSectionBlocksList.Add(blocks);
                    break;
                default:
                    // A line with any other alignment aborts the whole export, not just that line.
                    throw new ArgumentOutOfRangeException();
            }
        }

        string manufacturer         = _exportInformationsModel.CustomizationModel.Branding.Manufacturer;
        // The opening symbol view comes from the general settings, not the export settings, and is
        // cast from its stored integer.
        SymbolView symbolView       = (SymbolView)_exportInformationsModel.UserSettings.GeneralSettings.OpeningSymbolView;
        netDxf.DxfDocument document = exporter.Export(manufacturer, PerspectiveView.Value, symbolView, horizontalSectionBlocksList, verticalSectionBlocksList);
        return document;
    }

    private netDxf.DxfDocument ExportDxfSection(Alignment cutAlignment)
    {
        // First
        var crossSectionLine      = _exportInformationsModel.CrossSectionLineContainer.Items.First(crossSectionLineCurrent => crossSectionLineCurrent.Alignment == cutAlignment);
        // Creates a fresh document labelled with the branding program name; only the entities of
        // this one cut are added to it.
        netDxf.DxfDocument result = new DxfDocumentFactory().CreateDocument(_exportInformationsModel.CustomizationModel.Branding.ProgramName);

        // Create exporter
        DxfSectionExporter dxfSectionExporter = new DxfSectionExporter();

        // Create cross section blocks.
        IReadOnlyList<Block> crossSectionBlocks = CreateCrossSectionBlocks(crossSectionLine);

        // Export.
        foreach (netDxf.Entities.EntityObject entity in dxfSectionExporter.ExportEntities(crossSectionBlocks))
            result.Entities.Add(entity);

        return result;
    }

    private netDxf.DxfDocument ExportDxfElevation()
    {
        netDxf.DxfDocument result = new DxfDocumentFactory().CreateDocument(_exportInformationsModel.CustomizationModel.Branding.ProgramName);
        DxfElevationExporter elevationExporter = new DxfElevationExporter(_exportInformationsModel.Construction, _exportInformationsModel.CrossSectionLineContainer);

        // Set the section perspective:
        elevationExporter.SectionPerspective = PerspectiveView.Value;

        // Set the symbol view exportSettings:
        elevationExporter.SymbolView = (SymbolView)_exportInformationsModel.UserSettings.GeneralSettings.OpeningSymbolView;

        // Create
        Rectangle2 xDiagRect, yDiagRect;
        // The flags are set before ExportEntities runs, so only the elevation geometry and
        // insertion symbols are requested; measurements, informations and cross-section lines are
        // switched off.
        elevationExporter.ExportElevation        = true;
        elevationExporter.ExportInsertionSymbols = true;
        elevationExporter.ExportMeasurements     = false;
        elevationExporter.ExportInformations     = false;
        elevationExporter.ExportCrossSectionLines = false;
        // The offset and the two diagram rectangles returned through out parameters are not used
        // by this export.
        foreach (netDxf.Entities.EntityObject entity in elevationExporter.ExportEntities(out Vector2 _, out xDiagRect, out yDiagRect))
            result.Entities.Add(entity);

        return result;
    }

    private IReadOnlyList<Block> CreateCrossSectionBlocks(CrossSectionLine crossSectionLine)
    {
        Construction construction = _exportInformationsModel.Construction;

        // Calculate the cut line.
        Vector2 constructionSize = construction.Size.CalculateAbsolutes().GetSize();
        // The cut endpoints come from the line's values and the absolute size of the construction,
        // so the same line yields different points for a resized construction.
        crossSectionLine.GetSectionLineValues(constructionSize, out Vector2 startPoint, out Vector2 endPoint);

        // Create transformation.
        Matrix3x2 crossSectionMatrix = CrossSectionBuilder.CreateTransformation(crossSectionLine.Alignment, PerspectiveView.Value);

        // Create cross section builder.
        CrossSectionBuilder crossSectionBuilder = new CrossSectionBuilder(construction)
        {
            CompleteGlazing = CompleteGlazing.Value
        };
        // Each block from the cut is cloned with the matrix into a new list, and the
        // CompleteGlazing choice is passed to the builder beforehand.
        List<Block> crossSectionBlocks = crossSectionBuilder.BuildByCut(startPoint, endPoint).Select(block => block.CloneTransformed(crossSectionMatrix)).ToList();

        return crossSectionBlocks;
    }
}
