/*
 * Collects IFC project metadata from the user and writes the current construction to an IFC4 file.
 * Export rebuilds the elevation, builds fenestration geometry, exports it to Wavefront OBJ/MTL in
 * memory and loads that back as a scene. It then combines the scene with U-value data, a guessed
 * element type, a material name and the entered metadata into one export model. The editor names
 * start out from the supplied user data, and every field is bound through change-notifying
 * properties.
 */
using Telmelia.BIM.ELLELIA.IFC;
using Telmelia.BIM.ELLELIA.IFC.ObjLoader;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.GDX;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class IfcExportSettingsViewModel : FileExportSettingsViewModel
{
    private readonly ExportInformationsModel _exportInformationsModel;


    private string _editorsFamilyName;
    private string _editorsGivenName;
    private string _level = string.Empty;
    private string _siteName = string.Empty;
    private string _projectName = string.Empty;
    private string _buildingName = string.Empty;

    /// <summary>
    /// userData is checked before exportInformationsModel, so when both are null the reported
    /// argument is userData.
    /// </summary>
    public IfcExportSettingsViewModel(ExportInformationsModel exportInformationsModel, UserData? userData)
    {
        if (userData == null)
        {
            throw new ArgumentNullException(nameof(userData));
        }

        _exportInformationsModel = exportInformationsModel ?? throw new ArgumentNullException(nameof(exportInformationsModel));
        _editorsGivenName = userData.FirstName;
        _editorsFamilyName = userData.LastName;
    }

    public string IfcOptionsText => GlobalTranslation.Instance.Tx("IFC-Einstellungen", scopeId: 900, id: 547);
    public string BuildingNameText => GlobalTranslation.Instance.Tx("Gebäudename", scopeId: 900, id: 548);
    public string EditorsFamilyNameText => GlobalTranslation.Instance.Tx("Bearbeiter Nachname", scopeId: 900, id: 1029);
    public string EditorsGivenNameText => GlobalTranslation.Instance.Tx("Bearbeiter Vorname", scopeId: 900, id: 1030);
    public string ProjectNameText => GlobalTranslation.Instance.Tx("Projektbezeichnung", scopeId: 900, id: 552);
    public string SiteNameText => GlobalTranslation.Instance.Tx("Baustellenname", scopeId: 900, id: 589);
    public string LevelText => GlobalTranslation.Instance.Tx("Gebäudelevel", scopeId: 900, id: 555);
    public string ExportWallText => GlobalTranslation.Instance.Tx("Export der Wand", scopeId: 900, id: 613);

    /// <summary>
    /// Each setter raises PropertyChanged on every assignment, even when the value is unchanged.
    /// </summary>
    public string Level
    {
        get => _level;
        set
        {
            _level = value;
            OnPropertyChanged(nameof(Level));
        }
    }

    public string SiteName
    {
        get => _siteName;
        set
        {
            _siteName = value;
            OnPropertyChanged(nameof(SiteName));
        }
    }

    public string ProjectName
    {
        get => _projectName;
        set
        {
            _projectName = value;
            OnPropertyChanged(nameof(ProjectName));
        }
    }

    public string BuildingName
    {
        get => _buildingName;
        set
        {
            _buildingName = value;
            OnPropertyChanged(nameof(BuildingName));
        }
    }


    public string EditorsFamilyName
    {
        get => _editorsFamilyName;
        set
        {
            _editorsFamilyName = value;
            OnPropertyChanged(nameof(EditorsFamilyName));
        }
    }

    public string EditorsGivenName
    {
        get => _editorsGivenName;
        set
        {
            _editorsGivenName = value;
            OnPropertyChanged(nameof(EditorsGivenName));
        }
    }

    public override void Export(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException(nameof(fileName));
        }

        // The payload is read before the elevation update, and its description and name are used
        // later for the IFC element.
        ElevationGridPayload elevationGridPayload = _exportInformationsModel.Construction.ElevationGridPayload;
        SymbolView symbolView = (SymbolView)_exportInformationsModel.UserSettings.GeneralSettings.OpeningSymbolView;
        ElevationCoordinateSystem elevationCoordinateSystem = ElevationCoordinateSystem.CreateLogiKalCoordinateSystem(_exportInformationsModel.Construction);
        ElevationBridge elevationBridge = new(_exportInformationsModel.Construction);
        // The elevation is updated in full before FenestrationElements is read, so the geometry
        // reflects the current construction.
        elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
        // This configuration uses the chosen opening symbol view, keeps arcs unsimplified and asks
        // for simplified polygons with fallback.
        FenestrationGdxConfiguration configuration = new(symbolView, SimplifyArcs: false, UseSimplifiedPolygons: true, UseSimplifiedPolygonsFallback: true);
        FenestrationGdxFactory fenestrationGdxFactory = new(configuration);
        FenestrationGdxResult fenestrationGdxResult = fenestrationGdxFactory.Create(elevationCoordinateSystem.Transformation, elevationBridge.FenestrationElements);

        string elevationDescription = elevationGridPayload.ElevationInformation.Description;
        string elevationName = elevationGridPayload.ElevationInformation.GetNameOrDefault();

        HeatTransferValue heatTransferValue = HeatTransferValueCalculator.Calculate(_exportInformationsModel.Construction);
        // This is a fraction, not a percentage. For example, a 6 m² filling in 8 m² total gives
        // 0.75. Because it is float division, a total area of zero yields NaN or infinity instead
        // of an exception.
        float filledAreasPercentage = heatTransferValue.FillingTotal.Area / heatTransferValue.AreaTotal;
        IfcHeatTransferValue ifcHeatTransferValue = new(_exportInformationsModel.UserSettings.GeneralSettings.HeatTransferCalculation,
            heatTransferValue.UValueTotal,
            heatTransferValue.AreaTotal,
            filledAreasPercentage);

        // Needs to guess the type of the wall.
        IfcElevationType ifcTypeOfElevation = GetElevationType(_exportInformationsModel.Construction);

        // The suite's material sets both the default profile colour in the scene and the material
        // name written to IFC.
        LogiKalMaterialType materialType = elevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Material;
        Color materialColor = ColorDefaults.GetColorByMaterialOrDefault(materialType);
        string material = ConvertToMaterial(materialType);

        IfcElevation ifcElevation = new(elevationName,
            elevationDescription, material,
            ifcTypeOfElevation,
            ifcHeatTransferValue);

        // The elevation name serves both as the OBJ object name and as the material library name
        // of the scene.
        Scene scene = CreateScene(elevationName, fenestrationGdxResult, materialColor, ColorDefaults.ColorMaterialGlass);

        // The model is built from the backing fields, so it holds the values most recently set
        // through the properties.
        IfcExportModel model = new(ifcElevation,
            scene,
            _projectName,
            _siteName,
            _buildingName,
            _level,
            _editorsFamilyName,
            _editorsGivenName,
            _exportInformationsModel.CustomizationModel.Branding.Manufacturer,
            _exportInformationsModel.CustomizationModel.Branding.ProgramName);

        // The exporter is always created for IFC4, whatever the settings say.
        IIfcExporter exporter = IfcExporterFactory.Create(IfcVersion.Ifc4);
        exporter.Export(fileName, model);
    }

    /// <summary>
    /// Writes the fenestration geometry as OBJ and MTL into two memory streams at the original
    /// simplification level, then builds the scene from them. Both streams are disposed when the
    /// method returns, so the loaded scene must not depend on them afterwards.
    /// </summary>
    private static Scene CreateScene(string identifier, FenestrationGdxResult fenestrationGdxResult, Color defaultProfileColor, Color defaultGlassColor)
    {
        using MemoryStream objStream = new();
        using MemoryStream mtlStream = new();
        fenestrationGdxResult.ExportWaveFrontToStream(objStream, mtlStream, identifier, identifier, LogiKalSimplificationLevel.Original, defaultProfileColor, defaultGlassColor);
        if (objStream.Length < 0)
        {
            throw new ArgumentException(message: "Stream cannot be empty.", nameof(objStream));
        }
        if (mtlStream.Length < 0)
        {
            throw new ArgumentException(message: "Stream cannot be empty.", nameof(mtlStream));
        }
        return ObjLoader.LoadSceneFromStreams(objStream, mtlStream);
    }

    /// <summary>
    /// Steel maps to "Steel" and plastic to "PVC". Any other value, including ones added to the
    /// enum later, becomes "Aluminium".
    /// </summary>
    private static string ConvertToMaterial(LogiKalMaterialType materialType) => materialType switch
    {
        LogiKalMaterialType.SeriesSteel => "Steel",
        LogiKalMaterialType.SeriesPlastic => "PVC",
        _ => "Aluminium",
    };

    /// <summary>
    /// The sash checks come first, so a construction with any door, lift-and-slide or sliding sash
    /// is typed Window even when its suite is a curtain wall. Only Surface elements found directly
    /// in RootGrid.Elements are examined.
    /// </summary>
    private static IfcElevationType GetElevationType(Construction construction)
    {
        var container = construction.ElevationGridPayload.SystemContainer.Suite;
        var surfaces = construction.RootGrid.Elements.OfType<Surface>().ToList();

        if (surfaces.Any(insertion => insertion.GetSashType().IsDoor()) ||
            surfaces.Any(insertion => insertion.GetSashType().IsLiftAndSlide()) ||
            surfaces.Any(insertion => insertion.GetSashType().IsSlide()))
        {
            return IfcElevationType.Window;
        }
        else if (container.Item.SuiteDefinition.IsCurtainWall)
        {
            return IfcElevationType.CurtainWall;
        }
        else
        {
            return IfcElevationType.Undefined;
        }
    }

    /// <summary>
    /// For example, "Wall" gives "IFC-Wall (*.ifc)|*.ifc", which is the file dialog's description
    /// and pattern pair.
    /// </summary>
    public override string CreateFilter(string recommendedName) => recommendedName == null
        ? throw new ArgumentNullException(nameof(recommendedName))
        : "IFC-" + recommendedName + " (*.ifc)|*.ifc";
    public override string DefaultExt => "*.ifc";
}
