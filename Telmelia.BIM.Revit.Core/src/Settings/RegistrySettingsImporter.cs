/*
 * Reads plugin settings stored in the Windows registry and can delete them. Each configuration
 * lives in a subkey, named by its GUID in braced form, under a "Settings" key of the root key that
 * RegistryHelper supplies. TryReadSettings finds that subkey and hands it to Read, which
 * overwrites fields of a caller-owned EnvironmentSettings only where a registry value is present
 * and parses. Read handles the top-level values, then calls one helper per nested subkey; each
 * helper returns quietly when its subkey is absent, so a partial registry tree still yields
 * partial settings.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.PluginHandler;

namespace Telmelia.BIM.Revit.Core.Settings
{
    [Obsolete("RVTP-843")]
    public static class RegistrySettingsImporter
    {
        /// <summary>
        /// Returns false, leaving the registry untouched, when the Settings key or the
        /// configuration subkey is missing. Otherwise it removes the subkey with all its
        /// descendants and returns true; errors raised by the registry call are not caught here.
        /// </summary>
        public static bool TryDeleteSettings(Guid configurationKey)
        {
            using (var settingsKey = TryGetSettingsKey())
            {
                if (settingsKey == null)
                {
                    return false;
                }

                // The "B" format gives 32 lowercase hex digits in 8-4-4-4-12 hyphenated groups
                // inside braces. LINQ Contains compares ordinally and case-sensitively, so only a
                // subkey name written exactly in that form matches.
                var configurationKeyPath = configurationKey.ToString("B");
                if (!settingsKey.GetSubKeyNames().Contains(configurationKeyPath))
                {
                    return false;
                }

                settingsKey.DeleteSubKeyTree(configurationKeyPath);
                return true;
            }
        }

        /// <summary>
        /// A null settings object throws before the registry is touched. A false result means
        /// nothing was changed, either because the Settings key or this configuration's subkey is
        /// absent; true means Read ran over the subkey.
        /// </summary>
        public static bool TryReadSettings(Guid configurationKey, EnvironmentSettings environmentSettings)
        {
            if (environmentSettings == null)
            {
                throw new ArgumentNullException(nameof(environmentSettings));
            }

            using (var settingsKey = TryGetSettingsKey())
            {
                if (settingsKey == null)
                {
                    return false;
                }

                var configurationKeyPath = configurationKey.ToString("B");
                if (settingsKey.GetSubKeyNames().Contains(configurationKeyPath) == false)
                {
                    return false;
                }

                // The name was confirmed to exist just above, so CreateSubKey opens the existing
                // key rather than creating one. The null check still returns false if no key comes
                // back.
                using (var configurationKeySubKey = settingsKey.CreateSubKey(configurationKeyPath))
                {
                    if (configurationKeySubKey == null)
                    {
                        return false;
                    }

                    Read(configurationKeySubKey, environmentSettings);
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns null when the root key has no "Settings" subkey, so reading or deleting never
        /// creates it as a side effect. When the subkey exists, it is opened through CreateSubKey,
        /// and the caller disposes the result, as both callers do with using.
        /// </summary>
        private static RegistryKey TryGetSettingsKey()
        {
            var rootKey = RegistryHelper.CreateRootKey();
            if (rootKey.GetSubKeyNames().Contains("Settings") == false)
            {
                return null;
            }

            return rootKey.CreateSubKey("Settings");
        }

        /// <summary>
        /// Every value is fetched with an empty-string default, so a missing name produces "",
        /// which fails TryParse and leaves the existing field value in place. The (string) casts
        /// require values stored as registry strings; a value of another type, such as a DWORD,
        /// makes the cast throw.
        /// </summary>
        private static void Read(RegistryKey settingsSubKey, EnvironmentSettings environmentSettings)
        {
            if (settingsSubKey == null)
            {
                throw new ArgumentNullException(nameof(settingsSubKey));
            }

            if (environmentSettings == null)
            {
                throw new ArgumentNullException(nameof(environmentSettings));
            }

            // Unlike the other fields, ApiPath goes through Convert.ToString rather than TryParse.
            // Any stored type is accepted, and a missing value overwrites ApiPath with an empty
            // string instead of keeping the old value.
            environmentSettings.ApiSettings.ApiPath = Convert.ToString(settingsSubKey.GetValue("ApiPath", string.Empty));

            var apiUseTcpConnectionValue =
                (string) settingsSubKey.GetValue("ApiUseTcpConnection", string.Empty);
            // bool.TryParse accepts "True" or "false" in any letter case, with surrounding
            // whitespace. Values such as "1", "0" or "yes" fail and leave the field unchanged.
            if (bool.TryParse(apiUseTcpConnectionValue, out var apiUseTcpConnection))
            {
                environmentSettings.ApiSettings.ApiUseTcpConnection = apiUseTcpConnection;
            }

            var automaticApiLoginValue =
                (string) settingsSubKey.GetValue("AutomaticApiLogin", string.Empty);
            if (bool.TryParse(automaticApiLoginValue, out var automaticApiLogin))
            {
                environmentSettings.ApiSettings.AutomaticApiLogin = automaticApiLogin;
            }

            var userDefinedLanguageValue =
                (string) settingsSubKey.GetValue("UserDefinedLanguage", string.Empty);
            // int.TryParse uses the default integer style with the current culture: " 12" yields
            // 12, "-3" yields -3, and "12.0" fails, keeping the previous value.
            if (int.TryParse(userDefinedLanguageValue, out var userDefinedLanguageValueInt))
            {
                environmentSettings.LanguageSettings.UserDefinedLanguage = userDefinedLanguageValueInt;
            }

            var userDefinedFallbackLanguageValue =
                (string) settingsSubKey.GetValue("UserDefinedFallbackLanguage", string.Empty);
            if (int.TryParse(userDefinedFallbackLanguageValue, out var userDefinedFallbackLanguageValueInt))
            {
                environmentSettings.LanguageSettings.UserDefinedFallbackLanguage = userDefinedFallbackLanguageValueInt;
            }

            var pinStatusValue =
                (string) settingsSubKey.GetValue("PinStatus", string.Empty);
            if (bool.TryParse(pinStatusValue, out var isPinned))
            {
                environmentSettings.PinElementSettings.IsPinned = isPinned;
            }

            var placementType =
                (string) settingsSubKey.GetValue("PlacementType", string.Empty);
            // The value stored under "PlacementType" is parsed as a boolean, not a number: "True"
            // sets UseMatchPlacement to true, and a numeric string leaves it unchanged.
            if (bool.TryParse(placementType, out var useMatchPlacement))
            {
                environmentSettings.PlacementSettings.UseMatchPlacement = useMatchPlacement;
            }

            var useSharedParameter =
                (string) settingsSubKey.GetValue("UseSharedParameter", string.Empty);
            if (bool.TryParse(useSharedParameter, out var useSharedParameterBool))
            {
                environmentSettings.ParameterSettings.UseSharedParameter = useSharedParameterBool;
            }

            var showPrices =
                (string) settingsSubKey.GetValue("ShowPrices", string.Empty);
            if (bool.TryParse(showPrices, out var showPricesBool))
            {
                environmentSettings.ParameterSettings.ShowPrices = showPricesBool;
            }

            var insertionSymbol2d =
                (string) settingsSubKey.GetValue("InsertionSymbol2D", string.Empty);
            if (bool.TryParse(insertionSymbol2d, out var insertionSymbol2DBool))
            {
                environmentSettings.InsertionSymbolSettings.ShowIn2DView = insertionSymbol2DBool;
            }

            var insertionSymbol3d =
                (string) settingsSubKey.GetValue("InsertionSymbol3D", string.Empty);
            if (bool.TryParse(insertionSymbol3d, out var insertionSymbol3DBool))
            {
                environmentSettings.InsertionSymbolSettings.ShowIn3DView = insertionSymbol3DBool;
            }

            var emergencySymbolType =
                (string) settingsSubKey.GetValue("EmergencySymbolType", string.Empty);
            // The parsed integer is cast to the enum without a range check, so any integer,
            // including one that names no member, is stored. For example, "2" becomes
            // (EmergencySymbolSettingsSelection)2.
            if (int.TryParse(emergencySymbolType, out var emergencySymbolTypeValue))
            {
                environmentSettings.EmergencySymbolSettings.SymbolSelection =
                    (EmergencySymbolSettingsSelection) emergencySymbolTypeValue;
            }

            // Each helper receives a nested settings object taken from environmentSettings and
            // changes it in place. The helpers are independent, so the absence of one subkey does
            // not stop the others from being read.
            ReadCrossSectionSettings(settingsSubKey, environmentSettings.CrossSectionSettings);

            ReadViewDetailSettings(settingsSubKey, environmentSettings.DetailSettings);

            ReadSynchronizationSettings(settingsSubKey, environmentSettings.SynchronizationSettings);

            ReadFamilyHistorySettings(settingsSubKey, environmentSettings.FamilyHistorySettings);

            ReadSillHeightSettings(settingsSubKey, environmentSettings.SillHeightSettings);
        }

        /// <summary>
        /// Returns without changes when there is no "CrossSection" subkey. Otherwise its
        /// "ModelSection" and "Callout" subkeys are read independently, and either may be missing.
        /// OpenSubKey here opens read-only, unlike the CreateSubKey calls used for the outer keys.
        /// </summary>
        private static void ReadCrossSectionSettings(
            RegistryKey settingsSubKey,
            CrossSectionSettings crossSectionSettings)
        {
            using (var crossSectionSettingsSubKey = settingsSubKey.OpenSubKey("CrossSection"))
            {
                if (crossSectionSettingsSubKey == null)
                {
                    return;
                }

                using (var modelSectionSubKey = crossSectionSettingsSubKey.OpenSubKey("ModelSection"))
                {
                    if (modelSectionSubKey != null)
                    {
                        // The ModelSection values are split across two objects: the door and
                        // window opening settings go to FloorPlanSettings, and UseModelSection and
                        // ShowColors go to DetailLevelSettings.
                        var detailLevelSettings = crossSectionSettings.DetailLevelSettings;
                        var floorPlanSettings = crossSectionSettings.FloorPlanSettings;

                        var useDoorOpeningSymbolsValue =
                            (string) modelSectionSubKey.GetValue("UseDoorOpeningSymbols", string.Empty);
                        if (bool.TryParse(useDoorOpeningSymbolsValue, out var useDoorOpeningSymbols))
                        {
                            floorPlanSettings.UseDoorOpeningSymbols = useDoorOpeningSymbols;
                        }

                        var doorOpeningAngleValue =
                            (string) modelSectionSubKey.GetValue("DoorOpeningAngle", string.Empty);
                        // Angles are taken as whole degrees with no range check: "90" gives 90,
                        // "-30" is stored as -30, and "45.5" fails, leaving the old angle.
                        if (int.TryParse(doorOpeningAngleValue, out var doorOpeningAngle))
                        {
                            floorPlanSettings.DoorOpeningAngleInDegree = doorOpeningAngle;
                        }

                        var useWindowOpeningSymbolsValue =
                            (string) modelSectionSubKey.GetValue("UseWindowOpeningSymbols", string.Empty);
                        if (bool.TryParse(useWindowOpeningSymbolsValue, out var useWindowOpeningSymbols))
                        {
                            floorPlanSettings.UseWindowOpeningSymbols = useWindowOpeningSymbols;
                        }


                        var windowOpeningAngleValue =
                            (string) modelSectionSubKey.GetValue("WindowOpeningAngle", string.Empty);
                        if (int.TryParse(windowOpeningAngleValue, out var windowOpeningAngle))
                        {
                            floorPlanSettings.WindowOpeningAngleInDegree = windowOpeningAngle;
                        }

                        var useModelSectionValue =
                            (string) modelSectionSubKey.GetValue("UseModelSection", string.Empty);
                        if (bool.TryParse(useModelSectionValue, out var useModelSection))
                        {
                            detailLevelSettings.UseModelSection = useModelSection;
                        }

                        var showColorsValue =
                            (string) modelSectionSubKey.GetValue("ShowColors", string.Empty);
                        if (bool.TryParse(showColorsValue, out var showColors))
                        {
                            detailLevelSettings.ShowColors = showColors;
                        }
                    }
                }

                using (var calloutSubKey = crossSectionSettingsSubKey.OpenSubKey("Callout"))
                {
                    if (calloutSubKey != null)
                    {
                        var calloutSettings = crossSectionSettings.CalloutSettings;

                        var createDraftingViewValue =
                            (string) calloutSubKey.GetValue("CreateDraftingView", string.Empty);
                        if (bool.TryParse(createDraftingViewValue, out var createDraftingView))
                        {
                            calloutSettings.CreateDraftingView = createDraftingView;
                        }

                        // A value named "ShowColors" also appears under ModelSection, but this one
                        // lands in CalloutSettings, so the two are kept separately.
                        var showColorsValue =
                            (string) calloutSubKey.GetValue("ShowColors", string.Empty);
                        if (bool.TryParse(showColorsValue, out var showColors))
                        {
                            calloutSettings.ShowColors = showColors;
                        }

                        var showSplitGlazingValue =
                            (string) calloutSubKey.GetValue("ShowSplitGlazing", string.Empty);
                        if (bool.TryParse(showSplitGlazingValue, out var showSplitGlazing))
                        {
                            calloutSettings.ShowSplitGlazing = showSplitGlazing;
                        }

                        var showExteriorPerspectiveValue =
                            (string) calloutSubKey.GetValue("ShowExteriorPerspective", string.Empty);
                        if (bool.TryParse(showExteriorPerspectiveValue, out var showExteriorPerspective))
                        {
                            calloutSettings.ShowExteriorPerspective = showExteriorPerspective;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the "DetailSettings" subkey, where the local named viewDetailSettings is the
        /// registry key, not a settings object. It returns without changes when the subkey is
        /// absent, then fills the top-level flags and the Fine and Coarse detail levels.
        /// </summary>
        private static void ReadViewDetailSettings(
            RegistryKey settingsSubKey,
            DetailSettings detailSettings)
        {
            using (var viewDetailSettings = settingsSubKey.OpenSubKey("DetailSettings"))
            {
                if (viewDetailSettings == null)
                {
                    return;
                }

                var useHighLevelOfDetailValue =
                    (string) viewDetailSettings.GetValue("UseHighLevelOfDetail", string.Empty);
                if (bool.TryParse(useHighLevelOfDetailValue, out var useHighLevelOfDetail))
                {
                    detailSettings.UseHighLevelOfDetail = useHighLevelOfDetail;
                }

                var importModelTypeValue =
                    (string) viewDetailSettings.GetValue("ImportModelType", string.Empty);
                if (int.TryParse(importModelTypeValue, out var importModelTypeValueInt))
                {
                    // As with the emergency symbol, the integer is cast to ImportModelType with no
                    // check that it names a defined member.
                    detailSettings.ImportModelType = (ImportModelType) importModelTypeValueInt;
                }

                var optimizeCutsValue =
                    (string) viewDetailSettings.GetValue("OptimizeCuts", string.Empty);
                if (bool.TryParse(optimizeCutsValue, out var optimizeCuts))
                {
                    detailSettings.OptimizeCuts = optimizeCuts;
                }

                // The same helper fills both detail levels from differently named subkeys, so a
                // missing "CoarseSettings" key leaves Coarse untouched while Fine is still read.
                ReadSubViewSettings(viewDetailSettings, detailSettings.Fine, "FineSettings");
                ReadSubViewSettings(viewDetailSettings, detailSettings.Coarse, "CoarseSettings");
            }
        }

        /// <summary>
        /// Reads whichever detail level the subkey name selects; it
        /// returns without changes when that subkey is absent.
        /// </summary>
        private static void ReadSubViewSettings(RegistryKey viewDetailSettings, SubDetailSettings subDetailSettings, string subKeyName)
        {
            using (var subDetailSettingsSubKey =
                viewDetailSettings.OpenSubKey(subKeyName))
            {
                if (subDetailSettingsSubKey == null)
                {
                    return;
                }

                // The four ignore flags are parsed independently; one malformed value affects only
                // its own flag.
                var detailSelectionIgnoreGlazingBeadValue =
                    (string) subDetailSettingsSubKey.GetValue("IgnoreGlazingBead", string.Empty);
                if (bool.TryParse(detailSelectionIgnoreGlazingBeadValue,
                    out var detailSelectionIgnoreGlazingBead))
                {
                    subDetailSettings.IgnoreGlazingBead =
                        detailSelectionIgnoreGlazingBead;
                }

                var detailSelectionIgnoreGasketValue =
                    (string) subDetailSettingsSubKey.GetValue("IgnoreGasket", string.Empty);
                if (bool.TryParse(detailSelectionIgnoreGasketValue,
                    out var detailSelectionIgnoreGasket))
                {
                    subDetailSettings.IgnoreGasket
                        = detailSelectionIgnoreGasket;
                }

                var detailSelectionIgnoreLengthArticleValue =
                    (string) subDetailSettingsSubKey.GetValue("IgnoreLengthArticle", string.Empty);
                if (bool.TryParse(detailSelectionIgnoreLengthArticleValue,
                    out var detailSelectionIgnoreLengthArticle))
                {
                    subDetailSettings.IgnoreLengthArticle
                        = detailSelectionIgnoreLengthArticle;
                }

                var detailSelectionIgnorePieceArticleValue =
                    (string) subDetailSettingsSubKey.GetValue("IgnorePieceArticle", string.Empty);
                if (bool.TryParse(detailSelectionIgnorePieceArticleValue,
                    out var detailSelectionIgnorePieceArticle))
                {
                    subDetailSettings.IgnorePieceArticle
                        = detailSelectionIgnorePieceArticle;
                }
            }
        }

        /// <summary>
        /// Returns without changes when there is no "SynchronizationSettings" subkey. Otherwise it
        /// sets two boolean flags, each only when its value parses as a boolean.
        /// </summary>
        private static void ReadSynchronizationSettings(
            RegistryKey settingsSubKey,
            SynchronizationSettings synchronizationSettings)
        {
            using (var synchronizationSettingsSubKey = settingsSubKey.OpenSubKey("SynchronizationSettings"))
            {
                if (synchronizationSettingsSubKey == null)
                {
                    return;
                }

                var useMasterDetailViewValue =
                    (string) synchronizationSettingsSubKey.GetValue("UseMasterDetailView",
                        string.Empty);
                if (bool.TryParse(useMasterDetailViewValue,
                    out var useMasterDetailView))
                {
                    synchronizationSettings.UseMasterDetailView
                        = useMasterDetailView;
                }

                var zeroInstanceElementsToAlternativeValue =
                    (string) synchronizationSettingsSubKey.GetValue(
                        "ZeroInstanceElementsToAlternative", string.Empty);
                if (bool.TryParse(zeroInstanceElementsToAlternativeValue,
                    out var zeroInstanceElementsToAlternative))
                {
                    synchronizationSettings.ZeroInstanceElementsToAlternative =
                        zeroInstanceElementsToAlternative;
                }
            }
        }

        /// <summary>
        /// Returns without changes when there is no "FamilyHistorySettings" subkey. Its single
        /// flag, RemoveDeprecatedFamilies, is set only when the stored text parses as a boolean.
        /// </summary>
        private static void ReadFamilyHistorySettings(
            RegistryKey settingsSubKey,
            FamilyHistorySettings familyHistorySettings)
        {
            using (var familyHistorySettingsSubKey = settingsSubKey.OpenSubKey("FamilyHistorySettings"))
            {
                if (familyHistorySettingsSubKey == null)
                {
                    return;
                }

                var removeDeprecatedFamiliesValue =
                    (string) familyHistorySettingsSubKey.GetValue("RemoveDeprecatedFamilies",
                        string.Empty);
                if (bool.TryParse(removeDeprecatedFamiliesValue,
                    out var removeDeprecatedFamilies))
                {
                    familyHistorySettings.RemoveDeprecatedFamilies
                        = removeDeprecatedFamilies;
                }
            }
        }

        /// <summary>
        /// Returns without changes when there is no "SillHeightSettings" subkey. Both heights are
        /// stored as plain integers with no unit conversion or range check: "900" becomes 900, and
        /// a decimal such as "900.5" fails and keeps the previous height.
        /// </summary>
        private static void ReadSillHeightSettings(
            RegistryKey settingsSubKey,
            SillHeightSettings sillHeightSettings)
        {
            using (var sillHeightSettingsSubKey = settingsSubKey.OpenSubKey("SillHeightSettings"))
            {
                if (sillHeightSettingsSubKey == null)
                {
                    return;
                }

                var sillHeightWindowsValue =
                    (string) sillHeightSettingsSubKey.GetValue("SillHeightWindows", string.Empty);
                if (int.TryParse(sillHeightWindowsValue, out var sillHeightWindows))
                {
                    sillHeightSettings.SillHeightWindows = sillHeightWindows;
                }

                var sillHeightDoorsValue =
                    (string) sillHeightSettingsSubKey.GetValue("SillHeightDoors", string.Empty);
                if (int.TryParse(sillHeightDoorsValue, out var sillHeightDoors))
                {
                    sillHeightSettings.SillHeightDoors = sillHeightDoors;
                }
            }
        }
    }
}
