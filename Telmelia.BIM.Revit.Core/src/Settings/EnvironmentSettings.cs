/*
 * Groups twelve settings areas of the add-in into one object, and supplies the registry value and
 * sub-key names used to persist them. Each area instance is created once and never replaced.
 * ApplyFrom copies values area by area into those existing instances, so code holding a reference
 * to an area sees the new values after a copy. ISettingsContainer ties each area to that copy
 * method and to a parameterless constructor, which the Clone extension relies on.
 */
using System;
using Telmelia.BIM.Revit.Core.Settings.Model;

namespace Telmelia.BIM.Revit.Core.Settings
{
    /// <summary>
    /// Root of the settings tree. EnvironmentSettingsRegistryReader fills it and
    /// EnvironmentSettingsRegistryWriter persists it.
    /// </summary>
    public sealed class EnvironmentSettings : ISettingsContainer<EnvironmentSettings>
    {
        /// <summary>
        /// Copies into the existing group objects rather than swapping references, because the
        /// group properties are get-only. Passing the same instance copies each value onto itself.
        /// </summary>
        public void ApplyFrom(EnvironmentSettings fromSettings)
        {
            // A null source throws before any group is touched, so this instance stays unchanged.
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.ApiSettings.ApplyFrom(fromSettings.ApiSettings);
            this.SynchronizationSettings.ApplyFrom(fromSettings.SynchronizationSettings);
            this.FamilyHistorySettings.ApplyFrom(fromSettings.FamilyHistorySettings);
            this.SillHeightSettings.ApplyFrom(fromSettings.SillHeightSettings);
            this.CrossSectionSettings.ApplyFrom(fromSettings.CrossSectionSettings);
            this.DetailSettings.ApplyFrom(fromSettings.DetailSettings);
            this.PinElementSettings.ApplyFrom(fromSettings.PinElementSettings);
            this.PlacementSettings.ApplyFrom(fromSettings.PlacementSettings);
            this.ParameterSettings.ApplyFrom(fromSettings.ParameterSettings);
            this.InsertionSymbolSettings.ApplyFrom(fromSettings.InsertionSymbolSettings);
            this.LanguageSettings.ApplyFrom(fromSettings.LanguageSettings);
            this.EmergencySymbolSettings.ApplyFrom(fromSettings.EmergencySymbolSettings);
        }

        /// <summary>
        /// Each group is built by its initializer and has no setter, so it is never null and stays
        /// the same object for the life of this instance. It holds the group's own defaults until a
        /// reader or ApplyFrom overwrites them.
        /// </summary>
        public ApiSettings ApiSettings { get; } = new();
        public SynchronizationSettings SynchronizationSettings { get; } = new();
        public FamilyHistorySettings FamilyHistorySettings { get; } = new();
        public SillHeightSettings SillHeightSettings { get; } = new();
        public CrossSectionSettings CrossSectionSettings { get; } = new();
        public DetailSettings DetailSettings { get; } = new();
        public PinElementSettings PinElementSettings { get; } = new();
        public PlacementSettings PlacementSettings { get; } = new();
        public ParameterSettings ParameterSettings { get; } = new();
        public InsertionSymbolSettings InsertionSymbolSettings { get; } = new();
        public LanguageSettings LanguageSettings { get; } = new();
        public EmergencySymbolSettings EmergencySymbolSettings { get; } = new();
    }

    /// <summary>
    /// Names of registry values and sub-keys used for persistence. The reader and writer spell the
    /// same names as literals, so renaming a constant here does not change what is stored or read.
    /// </summary>
    public static class EnvironmentSettingsKeys
    {
        public const string Root = "Settings";

        /// <summary>
        /// These names mix values kept directly under the root key with values kept in sub-keys.
        /// For example, ShowColors is stored under both the ModelSection and Callout sub-keys of
        /// CrossSection, and ImportModelType and OptimizeCuts sit under DetailSettings.
        /// </summary>
        public const string ApiPath = "ApiPath";
        public const string ApiInOwnProcess = "ApiInOwnProcess";
        public const string ApiUseTcpConnection = "ApiUseTcpConnection";
        public const string UserDefinedLanguage = "UserDefinedLanguage";
        public const string UserDefinedFallbackLanguage = "UserDefinedFallbackLanguage";
        public const string ShowColors = "ShowColors";
        public const string ShowSplitGlazing = "ShowSplitGlazing";
        public const string ShowExteriorPerspective = "ShowExteriorPerspective";
        public const string CreateDraftingView = "CreateDraftingView";
        public const string CrossSection = "CrossSection";
        public const string ModelSection = "ModelSection";
        public const string UseDoorOpeningSymbols = "UseDoorOpeningSymbols";
        public const string DoorOpeningAngle = "DoorOpeningAngle";
        public const string UseWindowOpeningSymbols = "UseWindowOpeningSymbols";
        public const string WindowOpeningAngle = "WindowOpeningAngle";
        public const string UseModelSection = "UseModelSection";
        public const string ImportModelType = "ImportModelType";
        public const string OptimizeCuts = "OptimizeCuts";
        public const string UseSharedParameter = "UseSharedParameter";
        public const string ShowPrices = "ShowPrices";
        public const string InsertionSymbol2D = "InsertionSymbol2D";
        public const string InsertionSymbol3D = "InsertionSymbol3D";
        public const string Callout = "Callout";
        public const string UseHighLevelOfDetail = "UseHighLevelOfDetail";
        public const string PinStatus = "PinStatus";
        public const string PlacementType = "PlacementType";
        public const string AutomaticApiLogin = "AutomaticApiLogin";

        /// <summary>
        /// Sub-key names for grouped settings, plus the values stored inside them. CoarseSettings
        /// and FineSettings are nested under DetailSettings rather than under the root.
        /// </summary>
        public const string DetailSettings = "DetailSettings";
        public const string CoarseSettings = "CoarseSettings";
        public const string FineSettings = "FineSettings";
        public const string IgnoreGlazingBead = "IgnoreGlazingBead";
        public const string IgnoreGasket = "IgnoreGasket";
        public const string IgnoreLengthArticle = "IgnoreLengthArticle";
        public const string IgnorePieceArticle = "IgnorePieceArticle";
        public const string SynchronizationSettings = "SynchronizationSettings";
        public const string FamilyHistorySettings = "FamilyHistorySettings";
        public const string SillHeightSettings = "SillHeightSettings";
        public const string SillHeightDoors = "SillHeightDoors";
        public const string SillHeightWindows = "SillHeightWindows";
        public const string UseMasterDetailView = "UseMasterDetailView";
        public const string ZeroInstanceElementsToAlternative = "ZeroInstanceElementsToAlternative";
        public const string RemoveDeprecatedFamilies = "RemoveDeprecatedFamilies";

        /// <summary>
        /// Stored as the text of the selected enum member's underlying integer.
        /// </summary>
        public const string EmergencySymbolType = "EmergencySymbolType";
    }

    /// <summary>
    /// Contravariant in T. T must implement this interface for itself and have a parameterless
    /// constructor, which lets Clone create an empty T and fill it through ApplyFrom.
    /// </summary>
    public interface ISettingsContainer<in T> where T : ISettingsContainer<T>, new()
    {
        void ApplyFrom(T fromSettings);
    }
}
