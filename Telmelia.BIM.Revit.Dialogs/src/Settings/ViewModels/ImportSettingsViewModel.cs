using System;

using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    /// <summary>
    /// Provides <see cref="NotifyingObject"/> apt to configure every aspect of the import.
    /// </summary>
    public sealed class ImportSettingsViewModel : NotifyingObject
    {
        /// <summary>
        /// Initializes an instance of a <see cref="ImportSettingsViewModel" />
        /// </summary>
        /// <param name="model">Provides the data to configure every aspect of the import.</param>
        public ImportSettingsViewModel(EnvironmentSettings model)
        {
            // Checked up front; without it a null model would fail on the member access below with
            // a less telling exception.
            if (model == null) throw new ArgumentNullException(nameof(model));

            // Each child wraps a sub-object of the model rather than a copy, so the panels read
            // and write the settings the caller passed in.
            ModelGenerationSettingsViewData = new ModelGenerationSettingsViewModel(model.DetailSettings);
            InsertionSymbolSettingsViewData = new InsertionSymbolSettingsViewModel(model.InsertionSymbolSettings);
            // Callout settings sit under the cross-section settings, so this line also depends on
            // CrossSectionSettings being present on the model.
            CalloutSettingsViewData = new CalloutSettingsViewModel(model.CrossSectionSettings.CalloutSettings);
        }

        /// <summary>
        /// Provides <see cref="ModelGenerationSettingsViewModel"/> to configure model generation.
        /// </summary>
        /// <value>
        ///	<see cref="ModelGenerationSettingsViewModel"/> of read-only to configure model generation.
        /// </value>
        public ModelGenerationSettingsViewModel ModelGenerationSettingsViewData { get; }

        /// <summary>
        /// Provides <see cref="InsertionSymbolSettingsViewModel"/> to configure insertion symbol generation.
        /// </summary>
        /// <value>
        ///	<see cref="InsertionSymbolSettingsViewModel"/> of read-only to configure insertion symbol generation.
        /// </value>
        public InsertionSymbolSettingsViewModel InsertionSymbolSettingsViewData { get; }

        /// <summary>
        /// Provides <see cref="CalloutSettingsViewModel"/> to configure callout generation.
        /// </summary>
        /// <value>
        ///	<see cref="CalloutSettingsViewModel"/> of read-only to configure callout generation.
        /// </value>
        public CalloutSettingsViewModel CalloutSettingsViewData { get; }
    }
}
