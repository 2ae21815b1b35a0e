/*
 * Loads the add-in's settings from a registry key into an existing EnvironmentSettings tree. Read
 * handles the values stored directly under the root key, then hands each group to a private helper
 * that opens the group's sub-key, reads it and disposes it; a missing sub-key makes that helper
 * return without changes. Values are fetched as strings and parsed with bool.TryParse or
 * int.TryParse, so missing, empty or malformed entries keep what the target property already held.
 * The API path is the one value that is always assigned. The key layout mirrors the one produced
 * by EnvironmentSettingsRegistryWriter.
 */
namespace Telmelia.BIM.Revit.Core.Settings;

using Microsoft.Win32;
using Model;
using System;

public sealed class EnvironmentSettingsRegistryReader
{
    #region methods
    /// <summary>
    /// The caller owns rootKey and keeps it open; only the sub-keys opened here are disposed. Read
    /// access is enough, since values are only fetched.
    /// </summary>
    public void Read(RegistryKey rootKey, EnvironmentSettings environmentSettings)
    {
        if (rootKey == null)
        {
            throw new ArgumentNullException(nameof(rootKey));
        }

        if (environmentSettings == null)
        {
            throw new ArgumentNullException(nameof(environmentSettings));
        }

        // Unlike the parsed values, ApiPath is always assigned. A missing value yields the
        // empty-string default, so an absent entry clears any path set before Read.
        environmentSettings.ApiSettings.ApiPath = Convert.ToString(rootKey.GetValue("ApiPath", string.Empty));

        // Each value is fetched with an empty-string default and cast to string, which requires it
        // to be stored as text, as the writer does. bool.TryParse accepts True or False in any
        // letter case: a stored "True" sets true, while "yes", an empty string or no entry leaves
        // the property unchanged.
        if (bool.TryParse((string)rootKey.GetValue("ApiInOwnProcess", string.Empty), out var apiInOwnProcess))
        {
            environmentSettings.ApiSettings.ApiInOwnProcess = apiInOwnProcess;
        }

        if (bool.TryParse((string)rootKey.GetValue("ApiUseTcpConnection", string.Empty), out var apiUseTcpConnection))
        {
            environmentSettings.ApiSettings.ApiUseTcpConnection = apiUseTcpConnection;
        }

        if (bool.TryParse((string)rootKey.GetValue("AutomaticApiLogin", string.Empty), out var automaticApiLogin))
        {
            environmentSettings.ApiSettings.AutomaticApiLogin = automaticApiLogin;
        }

        // The writer stores an empty string when no language is set. An empty string fails
        // int.TryParse, so the property keeps its current value instead of becoming unset.
        if (int.TryParse((string)rootKey.GetValue("UserDefinedLanguage", string.Empty), out var userDefinedLanguage))
        {
            environmentSettings.LanguageSettings.UserDefinedLanguage = userDefinedLanguage;
        }

        if (int.TryParse((string)rootKey.GetValue("UserDefinedFallbackLanguage", string.Empty),
                out var userDefinedFallbackLanguage))
        {
            environmentSettings.LanguageSettings.UserDefinedFallbackLanguage = userDefinedFallbackLanguage;
        }

        if (bool.TryParse((string)rootKey.GetValue("PinStatus", string.Empty), out var pinStatus))
        {
            environmentSettings.PinElementSettings.IsPinned = pinStatus;
        }

        // The PlacementType entry holds a boolean that maps straight onto UseMatchPlacement.
        if (bool.TryParse((string)rootKey.GetValue("PlacementType", string.Empty), out var placementType))
        {
            environmentSettings.PlacementSettings.UseMatchPlacement = placementType;
        }

        if (bool.TryParse((string)rootKey.GetValue("UseSharedParameter", string.Empty),
                out var useSharedParameters))
        {
            environmentSettings.ParameterSettings.UseSharedParameter = useSharedParameters;
        }

        if (bool.TryParse((string)rootKey.GetValue("ShowPrices", string.Empty), out var showPrices))
        {
            environmentSettings.ParameterSettings.ShowPrices = showPrices;
        }
        
        if (bool.TryParse((string)rootKey.GetValue("InsertionSymbol2D", string.Empty), out var insertionSymbol2DView))
        {
            environmentSettings.InsertionSymbolSettings.ShowIn2DView = insertionSymbol2DView;
        }
        
        if (bool.TryParse((string)rootKey.GetValue("InsertionSymbol3D", string.Empty), out var insertionSymbol3DView))
        {
            environmentSettings.InsertionSymbolSettings.ShowIn3DView = insertionSymbol3DView;
        }

        // Any parsed integer is accepted and cast directly to the enum. The stored text is the
        // enum's underlying number, as the writer produces it.
        if (int.TryParse((string)rootKey.GetValue("EmergencySymbolType", string.Empty), out var emergencySymbolType))
        {
            environmentSettings.EmergencySymbolSettings.SymbolSelection =
                (EmergencySymbolSettingsSelection)emergencySymbolType;
        }

        // Each helper opens its own sub-key, so a missing sub-key skips only that group. The order
        // matches the one the writer uses.
        ReadCrossSectionSettings(rootKey, environmentSettings.CrossSectionSettings);
        ReadViewDetailSettings(rootKey, environmentSettings.DetailSettings);
        ReadSynchronizationSettings(rootKey, environmentSettings.SynchronizationSettings);
        ReadFamilyHistorySettings(rootKey, environmentSettings.FamilyHistorySettings);
        ReadSillHeightSettings(rootKey, environmentSettings.SillHeightSettings);
    }

    /// <summary>
    /// The using declaration disposes the sub-key when the method returns. A null result from
    /// OpenSubKey means the sub-key is absent, and both flags keep their values.
    /// </summary>
    private void ReadSynchronizationSettings(RegistryKey rootKey, SynchronizationSettings synchronizationSettings)
    {
        using var synchronizationSettingsKey = rootKey.OpenSubKey("SynchronizationSettings");
        if (synchronizationSettingsKey == null)
        {
            return;
        }

        if (bool.TryParse((string)synchronizationSettingsKey.GetValue("UseMasterDetailView", string.Empty),
                out var useMasterDetailView))
        {
            synchronizationSettings.UseMasterDetailView = useMasterDetailView;
        }

        if (bool.TryParse(
                (string)synchronizationSettingsKey.GetValue("ZeroInstanceElementsToAlternative", string.Empty),
                out var zeroInstanceElementsToAlternative))
        {
            synchronizationSettings.ZeroInstanceElementsToAlternative = zeroInstanceElementsToAlternative;
        }
    }

    /// <summary>
    /// Same pattern for the single family-history flag.
    /// </summary>
    private void ReadFamilyHistorySettings(RegistryKey rootKey, FamilyHistorySettings familyHistorySettings)
    {
        using var familyHistorySettingsKey = rootKey.OpenSubKey("FamilyHistorySettings");
        if (familyHistorySettingsKey == null)
        {
            return;
        }

        if (bool.TryParse((string)familyHistorySettingsKey.GetValue("RemoveDeprecatedFamilies", string.Empty),
                out var removeDeprecatedFamilies))
        {
            familyHistorySettings.RemoveDeprecatedFamilies = removeDeprecatedFamilies;
        }
    }

    private void ReadSillHeightSettings(RegistryKey rootKey, SillHeightSettings sillHeightSettings)
    {
        using var sillHeightSettingsKey = rootKey.OpenSubKey("SillHeightSettings");
        if (sillHeightSettingsKey == null)
        {
            return;
        }

        // Heights are whole numbers stored as text. For example, "850" parses to 850, while
        // "850.5" fails int.TryParse and leaves the height unchanged.
        if (int.TryParse((string)sillHeightSettingsKey.GetValue("SillHeightWindows", string.Empty),
            out var sillHeightWindows))
        {
            sillHeightSettings.SillHeightWindows = sillHeightWindows;
        }

        if (int.TryParse((string)sillHeightSettingsKey.GetValue("SillHeightDoors", string.Empty),
                out var sillHeightDoors))
        {
            sillHeightSettings.SillHeightDoors = sillHeightDoors;
        }
    }

    /// <summary>
    /// Reads three values directly from the DetailSettings sub-key, then the Fine and Coarse
    /// sub-keys, which are opened relative to this sub-key rather than the root.
    /// </summary>
    private void ReadViewDetailSettings(RegistryKey rootKey, DetailSettings detailSettings)
    {
        using var viewDetailSettingsKey = rootKey.OpenSubKey("DetailSettings");
        if (viewDetailSettingsKey == null)
        {
            return;
        }

        if (bool.TryParse((string)viewDetailSettingsKey.GetValue("UseHighLevelOfDetail", string.Empty),
                out var useHighLevelOfDetail))
        {
            detailSettings.UseHighLevelOfDetail = useHighLevelOfDetail;
        }

        // The stored integer is cast back to ImportModelType as read, with no check that it names
        // a member.
        if (int.TryParse((string)viewDetailSettingsKey.GetValue("ImportModelType", string.Empty),
                out var elementImport))
        {
            detailSettings.ImportModelType = (ImportModelType)elementImport;
        }

        if (bool.TryParse((string)viewDetailSettingsKey.GetValue("OptimizeCuts", string.Empty),
                out var optimizeCuts))
        {
            detailSettings.OptimizeCuts = optimizeCuts;
        }

        // Both levels share one helper, and the sub-key name decides which SubDetailSettings
        // object receives the values. Swapping the two names would swap Fine and Coarse.
        ReadSubViewSettings(viewDetailSettingsKey, detailSettings.Fine, "FineSettings");
        ReadSubViewSettings(viewDetailSettingsKey, detailSettings.Coarse, "CoarseSettings");
    }

    /// <summary>
    /// Called once for Fine and once for Coarse. A missing sub-key leaves all four flags of that
    /// level unchanged.
    /// </summary>
    private void ReadSubViewSettings(RegistryKey viewDetailSettings, SubDetailSettings detailSettingsFine,
        string detailLevelViewSettings)
    {
        using var subDetailSettings = viewDetailSettings.OpenSubKey(detailLevelViewSettings);
        if (subDetailSettings == null)
        {
            return;
        }

        if (bool.TryParse((string)subDetailSettings.GetValue("IgnoreGlazingBead", string.Empty),
                out var ignoreGlazingBead))
        {
            detailSettingsFine.IgnoreGlazingBead = ignoreGlazingBead;
        }

        if (bool.TryParse((string)subDetailSettings.GetValue("IgnoreGasket", string.Empty), out var ignoreGasket))
        {
            detailSettingsFine.IgnoreGasket = ignoreGasket;
        }

        if (bool.TryParse((string)subDetailSettings.GetValue("IgnoreLengthArticle", string.Empty),
                out var ignoreLengthArticle))
        {
            detailSettingsFine.IgnoreLengthArticle = ignoreLengthArticle;
        }

        if (bool.TryParse((string)subDetailSettings.GetValue("IgnorePieceArticle", string.Empty),
                out var ignorePieceArticle))
        {
            detailSettingsFine.IgnorePieceArticle = ignorePieceArticle;
        }
    }

    /// <summary>
    /// The CrossSection sub-key holds two nested sub-keys. ModelSection supplies both the
    /// floor-plan values and the detail-level values; Callout supplies the callout values. Each
    /// nested sub-key is opened and disposed in its own using block, and a missing ModelSection
    /// does not stop Callout from being read.
    /// </summary>
    private void ReadCrossSectionSettings(RegistryKey rootKey, CrossSectionSettings crossSectionSettings)
    {
        using var crossSectionKey = rootKey.OpenSubKey("CrossSection");
        if (crossSectionKey == null)
        {
            return;
        }

        // ModelSection
        using (var modelSectionSubKey = crossSectionKey.OpenSubKey("ModelSection"))
        {
            if (modelSectionSubKey != null)
            {
                // Local references to the existing group objects, so assignments through them
                // change crossSectionSettings directly.
                var detailLevelSettings = crossSectionSettings.DetailLevelSettings;
                var floorPlanSettings = crossSectionSettings.FloorPlanSettings;

                if (bool.TryParse((string)modelSectionSubKey.GetValue("UseDoorOpeningSymbols", string.Empty),
                        out var useDoorOpeningSymbols))
                {
                    floorPlanSettings.UseDoorOpeningSymbols = useDoorOpeningSymbols;
                }

                // Opening angles are parsed as whole degrees, so "90" gives 90. Any integer is
                // accepted as read.
                if (int.TryParse((string)modelSectionSubKey.GetValue("DoorOpeningAngle", string.Empty),
                        out var doorOpeningAngleInDegree))
                {
                    floorPlanSettings.DoorOpeningAngleInDegree = doorOpeningAngleInDegree;
                }

                if (bool.TryParse((string)modelSectionSubKey.GetValue("UseWindowOpeningSymbols", string.Empty),
                        out var useWindowOpeningSymbols))
                {
                    floorPlanSettings.UseWindowOpeningSymbols = useWindowOpeningSymbols;
                }

                if (int.TryParse((string)modelSectionSubKey.GetValue("WindowOpeningAngle", string.Empty),
                        out var windowOpeningAngleInDegree))
                {
                    floorPlanSettings.WindowOpeningAngleInDegree = windowOpeningAngleInDegree;
                }

                if (bool.TryParse((string)modelSectionSubKey.GetValue("UseModelSection", string.Empty),
                        out var useModelSection))
                {
                    detailLevelSettings.UseModelSection = useModelSection;
                }

                // The name ShowColors appears in both ModelSection and Callout. The sub-key keeps
                // the two apart: this one goes to DetailLevelSettings, the one below to
                // CalloutSettings.
                if (bool.TryParse((string)modelSectionSubKey.GetValue("ShowColors", string.Empty), out var showColors))
                {
                    detailLevelSettings.ShowColors = showColors;
                }
            }
        }

        // Callout
        using (var calloutSubKey = crossSectionKey.OpenSubKey("Callout"))
        {
            // Read independently of ModelSection, from its own sub-key under CrossSection.
            if (calloutSubKey != null)
            {
                var calloutSettings = crossSectionSettings.CalloutSettings;

                if (bool.TryParse((string)calloutSubKey.GetValue("CreateDraftingView", string.Empty),
                        out var createDraftingView))
                {
                    calloutSettings.CreateDraftingView = createDraftingView;
                }

                if (bool.TryParse((string)calloutSubKey.GetValue("ShowColors", string.Empty), out var showColors))
                {
                    calloutSettings.ShowColors = showColors;
                }

                if (bool.TryParse((string)calloutSubKey.GetValue("ShowSplitGlazing", string.Empty),
                        out var showSplitGlazing))
                {
                    calloutSettings.ShowSplitGlazing = showSplitGlazing;
                }

                if (bool.TryParse((string)calloutSubKey.GetValue("ShowExteriorPerspective", string.Empty),
                        out var showExteriorPerspective))
                {
                    calloutSettings.ShowExteriorPerspective = showExteriorPerspective;
                }
            }
        }
    }
    #endregion
}
