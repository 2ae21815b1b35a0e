using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings {
    /// <summary>
    /// Represents the environment settings.
    /// </summary>
    public sealed class EnvironmentSettings : ICloneable {
        /// <summary>
        /// Applies the settings from another environment settings.
        /// </summary>
        /// <param name="fromSettings">The other environment settings.</param>
        /// <exception cref="ArgumentNullException">Thrown if fromSettings is null.</exception>
        public void ApplyFrom(EnvironmentSettings fromSettings) {
            // Every settable property must be copied here, because Clone and ReadFromString both
            // depend on this method. A property left out keeps its old value after a load or a
            // clone.
            if (fromSettings == null) {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.ApiPath = fromSettings.ApiPath;
            this.ApiUseTcpConnection = fromSettings.ApiUseTcpConnection;
            this.AutomaticApiLogin = fromSettings.AutomaticApiLogin;
            this.UseMasterDetailViews = fromSettings.UseMasterDetailViews;
            this.ZeroInstanceElementsToAlternative = fromSettings.ZeroInstanceElementsToAlternative;
            this.RemoveDeprecatedFamilies = fromSettings.RemoveDeprecatedFamilies;
            this.TransferParameters = fromSettings.TransferParameters;
            this.SillHeightDoors = fromSettings.SillHeightDoors;
            this.SillHeightWindows = fromSettings.SillHeightWindows;
            this.UseHighLevelOfDetailModel = fromSettings.UseHighLevelOfDetailModel;
            this.OptimizeModelCuts = fromSettings.OptimizeModelCuts;
            this.ImportModelType = fromSettings.ImportModelType;
            this.ImportHardware = fromSettings.ImportHardware;
            this.CreateDraft = fromSettings.CreateDraft;
            this.ShowDraftColors = fromSettings.ShowDraftColors;
            this.ShowDraftSplitGlazing = fromSettings.ShowDraftSplitGlazing;
            this.ShowDraftExteriorPerspective = fromSettings.ShowDraftExteriorPerspective;
            this.UseWindowOpeningSymbols = fromSettings.UseWindowOpeningSymbols;
            this.WindowOpeningAngleInDegree = fromSettings.WindowOpeningAngleInDegree;
            this.UseDoorOpeningSymbols = fromSettings.UseDoorOpeningSymbols;
            this.DoorOpeningAngleInDegree = fromSettings.DoorOpeningAngleInDegree;
            this.UseModelSection = fromSettings.UseModelSection;
            this.ShowModelSectionColors = fromSettings.ShowModelSectionColors;
            this.PinElements = fromSettings.PinElements;
            this.UseMatchPlacement = fromSettings.UseMatchPlacement;
            this.ImportPriceParameter = fromSettings.ImportPriceParameter;
            this.ShowInsertionSymbol2D = fromSettings.ShowInsertionSymbol2D;
            this.ShowInsertionSymbol3D = fromSettings.ShowInsertionSymbol3D;
            this.UserDefinedLanguage = fromSettings.UserDefinedLanguage;
            this.UserDefinedFallbackLanguage = fromSettings.UserDefinedFallbackLanguage;
            this.EmergencySymbol = fromSettings.EmergencySymbol;
        }

        #region ICloneable Member

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone() {
            // The copy starts from the default values and then takes every value from this
            // instance through ApplyFrom.
            var clone = new EnvironmentSettings();
            clone.ApplyFrom(this);
            return clone;
        }

        #endregion

        /// <summary>
        /// Gets or sets the API path.
        /// </summary>
        /// <value>The API path.</value>
        public string ApiPath { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether to connect the API using a TCP connection.
        /// </summary>
        /// <value>
        /// <c>True</c> if to connect the API using a TCP connection, otherwise uses a named pipe connection.
        /// </value>
        public bool ApiUseTcpConnection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to login automatically.
        /// </summary>
        /// <value>
        /// <c>true</c> if log the user in automatically, otherwise <c>false</c>.
        /// </value>
        public bool AutomaticApiLogin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use master detail views.
        /// </summary>
        /// <value>
        /// <c>true</c> if to use master detail views, otherwise <c>false</c>.
        /// </value>
        public bool UseMasterDetailViews { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether which articles with quantity zero should be changed to alternative articles.
        /// </summary>
        /// <value>
        /// <c>true</c> if articles with quantity zero should be changed to alternative articles, otherwise <c>false</c>.
        /// </value>
        public bool ZeroInstanceElementsToAlternative { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether selected elements from the Revit project should be removed.
        /// </summary>
        /// <value>
        /// <c>true</c> if selected elements from the Revit project should be removed, otherwise <c>false</c>.
        /// </value>
        public bool RemoveDeprecatedFamilies { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to transfer parameters.
        /// </summary>
        /// <value>
        /// <c>true</c> if to transfer parameter, otherwise <c>false</c>.
        /// </value>
        public bool TransferParameters { get; set; }

        /// <summary>
        /// Gets or sets a value defining the sill height of doors.
        /// </summary>
        /// <value>
        /// The sill height.
        /// </value>
        public int SillHeightDoors { get; set; }

        /// <summary>
        /// Gets or sets a value defining the sill height of windows.
        /// </summary>
        /// <value>
        /// The sill height.
        /// </value>
        public int SillHeightWindows { get; set; } = 915;

        /// <summary>
        /// Gets or sets a value indicating whether to use high level of detail models.
        /// </summary>
        /// <value>
        /// <c>true</c> if to use high level of detail models, otherwise <c>false</c>.
        /// </value>
        public bool UseHighLevelOfDetailModel { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to optimize model cuts.
        /// </summary>
        /// <value>
        /// <c>true</c> if to optimize model cuts, otherwise <c>false</c>.
        /// </value>
        public bool OptimizeModelCuts { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating how to import models.
        /// </summary>
        /// <value>
        /// How to import models.
        /// </value>
        public ImportModelType ImportModelType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to import hardware.
        /// </summary>
        /// <value>
        /// <c>true</c> if to import hardware, otherwise <c>false</c>.
        /// </value>
        public bool ImportHardware { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to create a draft model.
        /// </summary>
        /// <value>
        /// <c>true</c> if to create a draft model, otherwise <c>false</c>.
        /// </value>
        public bool CreateDraft { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to show draft colors.
        /// </summary>
        /// <value>
        /// <c>true</c> if show draft colors, otherwise <c>false</c>.
        /// </value>
        public bool ShowDraftColors { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to split draft glazing.
        /// </summary>
        /// <value>
        /// <c>true</c> if show draft split glazing, otherwise <c>false</c>.
        /// </value>
        public bool ShowDraftSplitGlazing { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show exterior perspective.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show exterior perspective, otherwise <c>false</c>.
        /// </value>
        public bool ShowDraftExteriorPerspective { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to use window opening symbols.
        /// </summary>
        /// <value>
        /// <c>true</c> if to use window opening symbols, otherwise <c>false</c>.
        /// </value>
        public bool UseWindowOpeningSymbols { get; set; } = true;

        /// <summary>
        /// Gets or sets the window opening angle.
        /// </summary>
        /// <value>
        /// The window opening angle in degree.
        /// </value>
        public int WindowOpeningAngleInDegree { get; set; } = 90;

        /// <summary>
        /// Gets or sets a value indicating whether to use door opening symbols.
        /// </summary>
        /// <value>
        /// <c>true</c> if to use door opening symbols, otherwise <c>false</c>.
        /// </value>
        public bool UseDoorOpeningSymbols { get; set; } = true;

        /// <summary>
        /// Gets or sets the door opening angle.
        /// </summary>
        /// <value>
        /// The door opening angle in degree.
        /// </value>
        public int DoorOpeningAngleInDegree { get; set; } = 90;

        /// <summary>
        /// Gets or sets a value indicating whether to use the model section.
        /// </summary>
        /// <value>
        /// <c>true</c> if to use the model section, otherwise <c>false</c>.
        /// </value>
        public bool UseModelSection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show model section colors.
        /// </summary>
        /// <value>
        /// <c>true</c> if show model section colors, otherwise <c>false</c>.
        /// </value>
        public bool ShowModelSectionColors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to pin elements.
        /// </summary>
        /// <value>
        /// <c>true</c> if to pin elements, otherwise <c>false</c>.
        /// </value>
        public bool PinElements { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to use match placement.
        /// </summary>
        /// <value>
        /// <c>true</c> if to use match placement, otherwise <c>false</c>.
        /// </value>
        public bool UseMatchPlacement { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to import price parameter.
        /// </summary>
        /// <value>
        /// <c>true</c> if to import price parameters, otherwise <c>false</c>.
        /// </value>
        public bool ImportPriceParameter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show 2D insertion symbols.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show 2D insertion symbols, otherwise <c>false</c>.
        /// </value>
        public bool ShowInsertionSymbol2D { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to show 3D insertion symbols.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show 3D insertion symbols, otherwise <c>false</c>.
        /// </value>
        public bool ShowInsertionSymbol3D { get; set; }

        /// <summary>
        /// Gets or sets the user defined language.
        /// </summary>
        /// <value>
        /// The user defined language.
        /// </value>
        public int? UserDefinedLanguage { get; set; }

        /// <summary>
        /// Gets or sets the user defined fallback language.
        /// </summary>
        /// <value>
        /// The user defined fallback language.
        /// </value>
        public int? UserDefinedFallbackLanguage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating which emergency symbols should be used.
        /// </summary>
        /// <value>
        /// The emergency symbol type.
        /// </value>
        public EmergencySymbol EmergencySymbol { get; set; } = EmergencySymbol.EmergencySymbols;
    }
}
