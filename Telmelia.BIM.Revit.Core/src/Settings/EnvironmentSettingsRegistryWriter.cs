/*
 * Persists an EnvironmentSettings tree into a registry key, using the layout the reader expects:
 * flat values on the root key and groups in sub-keys created on demand. Booleans are passed to
 * SetValue as bool, which the registry API stores as the text "True" or "False". Numbers and enum
 * values are turned into strings first, so every value is text the reader can cast and parse.
 * Write sets the root values first and then each group in a fixed order; an exception partway
 * leaves the values already set in place.
 */
namespace Telmelia.BIM.Revit.Core.Settings;

using System;
using Microsoft.Win32;
using Model;

public sealed class EnvironmentSettingsRegistryWriter
{
    #region methods

    /// <summary>
    /// rootKey must be opened with write access. The caller keeps ownership, and the key is not
    /// disposed here.
    /// </summary>
    public void Write(RegistryKey rootKey, EnvironmentSettings environmentSettings)
    {
        if (rootKey == null)
        {
            throw new ArgumentNullException(nameof(rootKey));
        }

        if (environmentSettings == null)
        {
            throw new ArgumentNullException(nameof(environmentSettings));
        }

        // A null path is written as an empty string, which the reader turns back into an empty
        // path.
        rootKey.SetValue("ApiPath", environmentSettings.ApiSettings.ApiPath ?? string.Empty);
        // The bool becomes the text True or False, which bool.TryParse accepts on the read side.
        rootKey.SetValue("ApiInOwnProcess", environmentSettings.ApiSettings.ApiInOwnProcess);
        rootKey.SetValue("ApiUseTcpConnection", environmentSettings.ApiSettings.ApiUseTcpConnection);
        rootKey.SetValue("AutomaticApiLogin", environmentSettings.ApiSettings.AutomaticApiLogin);

        {
            var userDefinedLanguageValue = environmentSettings.LanguageSettings.UserDefinedLanguage;
            // An unset language is stored as an empty string rather than removing the value; on
            // reading, it fails to parse and the in-memory value is left as is. A set value such
            // as 3 is stored as "3".
            rootKey.SetValue("UserDefinedLanguage", userDefinedLanguageValue.HasValue ? userDefinedLanguageValue.Value.ToString() : string.Empty);
        }

        {
            var userDefinedFallbackLanguage = environmentSettings.LanguageSettings.UserDefinedFallbackLanguage;
            rootKey.SetValue("UserDefinedFallbackLanguage", userDefinedFallbackLanguage.HasValue ? userDefinedFallbackLanguage.Value.ToString() : string.Empty);
        }

        rootKey.SetValue("PinStatus", environmentSettings.PinElementSettings.IsPinned);
        rootKey.SetValue("PlacementType", environmentSettings.PlacementSettings.UseMatchPlacement);
        rootKey.SetValue("UseSharedParameter", environmentSettings.ParameterSettings.UseSharedParameter);
        rootKey.SetValue("ShowPrices", environmentSettings.ParameterSettings.ShowPrices);
        rootKey.SetValue("InsertionSymbol2D", environmentSettings.InsertionSymbolSettings.ShowIn2DView);
        rootKey.SetValue("InsertionSymbol3D", environmentSettings.InsertionSymbolSettings.ShowIn3DView);
        // The enum is cast to its underlying integer and stored as that number's text. Renaming
        // members does not change stored data, but renumbering them does.
        var emergencySymbolTypeValue = ((int)environmentSettings.EmergencySymbolSettings.SymbolSelection).ToString();
        rootKey.SetValue("EmergencySymbolType", emergencySymbolTypeValue);

        // Groups are written in the same order the reader uses. If a sub-key cannot be created,
        // the exception stops the remaining groups from being written.
        this.WriteCrossSectionSettings(rootKey, environmentSettings.CrossSectionSettings);
        this.WriteViewDetailSettings(rootKey, environmentSettings.DetailSettings);
        this.WriteSynchronizationSettings(rootKey, environmentSettings.SynchronizationSettings);
        this.WriteFamilyHistorySettings(rootKey, environmentSettings.FamilyHistorySettings);
        this.WriteSillHeightSettings(rootKey, environmentSettings.SillHeightSettings);
    }

    #region private methods

    private void WriteSynchronizationSettings(RegistryKey rootKey, SynchronizationSettings synchronizationSettings)
    {
        // CreateSubKey opens the sub-key if it exists or creates it, so repeated writes update the
        // same sub-key. A null result is turned into an exception.
        using var synchronizationSettingsKey = rootKey.CreateSubKey("SynchronizationSettings");
        if (synchronizationSettingsKey == null)
        {
            throw new ArgumentNullException(nameof(synchronizationSettingsKey));
        }

        synchronizationSettingsKey.SetValue("UseMasterDetailView", synchronizationSettings.UseMasterDetailView);
        synchronizationSettingsKey.SetValue("ZeroInstanceElementsToAlternative", synchronizationSettings.ZeroInstanceElementsToAlternative);
    }

    private void WriteFamilyHistorySettings(RegistryKey rootKey, FamilyHistorySettings familyHistorySettings)
    {
        using var familyHistorySettingsKey = rootKey.CreateSubKey("FamilyHistorySettings");
        if (familyHistorySettingsKey == null)
        {
            throw new ArgumentNullException("synchronizationSettingsKey");
        }

        familyHistorySettingsKey.SetValue("RemoveDeprecatedFamilies", familyHistorySettings.RemoveDeprecatedFamilies);
    }

    private void WriteSillHeightSettings(RegistryKey rootKey, SillHeightSettings sillHeightSettings)
    {
        using var sillHeightSettingsKey = rootKey.CreateSubKey("SillHeightSettings");
        if (sillHeightSettingsKey == null)
        {
            throw new ArgumentNullException(nameof(sillHeightSettingsKey));
        }

        // The heights are converted to strings so that SetValue does not store them as DWORD
        // values, which the reader's string cast would not accept.
        sillHeightSettingsKey.SetValue("SillHeightDoors", sillHeightSettings.SillHeightDoors.ToString());
        sillHeightSettingsKey.SetValue("SillHeightWindows", sillHeightSettings.SillHeightWindows.ToString());
    }

    private void WriteViewDetailSettings(RegistryKey rootKey, DetailSettings detailSettings)
    {
        using var detailSettingsKey = rootKey.CreateSubKey("DetailSettings");
        if (detailSettingsKey == null)
        {
            throw new ArgumentNullException(nameof(detailSettingsKey));
        }

        detailSettingsKey.SetValue("UseHighLevelOfDetail", detailSettings.UseHighLevelOfDetail);
        // Same string conversion for the enum, so the reader can parse it with int.TryParse.
        var importModelTypeAsString = ((int)detailSettings.ImportModelType).ToString();
        detailSettingsKey.SetValue("ImportModelType", importModelTypeAsString);
        detailSettingsKey.SetValue("OptimizeCuts", detailSettings.OptimizeCuts);

        // Fine and Coarse go into nested sub-keys, created relative to detailSettingsKey while it
        // is still open.
        this.WriteSubViewSettings(detailSettingsKey, detailSettings.Fine, "FineSettings");
        this.WriteSubViewSettings(detailSettingsKey, detailSettings.Coarse, "CoarseSettings");
    }

    private void WriteSubViewSettings(RegistryKey detailSettingsKey, SubDetailSettings detailSettings, string detailLevelViewSettings)
    {
        // Shared by both detail levels; the sub-key name passed in decides where the four flags
        // land.
        using var viewSettingsKey = detailSettingsKey.CreateSubKey(detailLevelViewSettings);
        if (viewSettingsKey == null)
        {
            throw new ArgumentException(nameof(viewSettingsKey));
        }

        viewSettingsKey.SetValue("IgnoreGlazingBead", detailSettings.IgnoreGlazingBead);
        viewSettingsKey.SetValue("IgnoreGasket", detailSettings.IgnoreGasket);
        viewSettingsKey.SetValue("IgnoreLengthArticle", detailSettings.IgnoreLengthArticle);
        viewSettingsKey.SetValue("IgnorePieceArticle", detailSettings.IgnorePieceArticle);
    }

    private void WriteCrossSectionSettings(RegistryKey rootKey, CrossSectionSettings crossSectionSettings)
    {
        // Both nested sub-keys are created under CrossSection. ModelSection receives the
        // floor-plan angles and flags plus the detail-level values, and Callout receives the
        // callout values, matching how the reader splits them.
        using var crossSectionKey = rootKey.CreateSubKey("CrossSection");
        if (crossSectionKey == null)
        {
            throw new ArgumentNullException(nameof(crossSectionKey));
        }

        // ModelSection
        using (var modelSectionSubKey = crossSectionKey.CreateSubKey("ModelSection"))
        {
            if (modelSectionSubKey == null)
            {
                throw new ArgumentNullException(nameof(crossSectionKey));
            }

            modelSectionSubKey.SetValue("UseDoorOpeningSymbols", crossSectionSettings.FloorPlanSettings.UseDoorOpeningSymbols);
            // Angles are written as text for the same reason as the sill heights.
            modelSectionSubKey.SetValue("DoorOpeningAngle", crossSectionSettings.FloorPlanSettings.DoorOpeningAngleInDegree.ToString());
            modelSectionSubKey.SetValue("UseWindowOpeningSymbols", crossSectionSettings.FloorPlanSettings.UseWindowOpeningSymbols);
            modelSectionSubKey.SetValue("WindowOpeningAngle", crossSectionSettings.FloorPlanSettings.WindowOpeningAngleInDegree.ToString());
            modelSectionSubKey.SetValue("UseModelSection", crossSectionSettings.DetailLevelSettings.UseModelSection);
            modelSectionSubKey.SetValue("ShowColors", crossSectionSettings.DetailLevelSettings.ShowColors);
        }

        // Callout
        using (var calloutSubKey = crossSectionKey.CreateSubKey("Callout"))
        {
            if (calloutSubKey == null)
            {
                throw new ArgumentNullException(nameof(crossSectionKey));
            }

            calloutSubKey.SetValue("CreateDraftingView", crossSectionSettings.CalloutSettings.CreateDraftingView);
            calloutSubKey.SetValue("ShowColors", crossSectionSettings.CalloutSettings.ShowColors);
            calloutSubKey.SetValue("ShowSplitGlazing", crossSectionSettings.CalloutSettings.ShowSplitGlazing);
            calloutSubKey.SetValue("ShowExteriorPerspective", crossSectionSettings.CalloutSettings.ShowExteriorPerspective);
        }
    }
    #endregion #region private methods
    #endregion #region methods
}
