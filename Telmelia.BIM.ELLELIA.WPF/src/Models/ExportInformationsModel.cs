/*
 * Bundles everything an export needs into one object that is passed along as a unit: the
 * construction, its cross-section lines, the user settings, the construction file controller and
 * the customization data. The constructor checks each reference once and stores it in a get-only
 * property. A built instance therefore never holds a null member, and none of its references can
 * be repointed later.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models
{
    public sealed class ExportInformationsModel
    {
        public Construction Construction { get; }

        public CrossSectionLineContainer CrossSectionLineContainer { get; }

        public UserSettings UserSettings { get; }

        public ConstructionFileController ConstructionFileController { get; }
        
        public CustomizationModel CustomizationModel { get; }

        public ExportInformationsModel(Construction construction, CrossSectionLineContainer crossSectionLineContainer, UserSettings userSettings,
            ConstructionFileController constructionFileController, CustomizationModel customizationModel)
        {
            // Checks run in argument order, so the first null argument decides which parameter
            // name the ArgumentNullException reports.
            Construction = construction ?? throw new ArgumentNullException(nameof(construction));
            CrossSectionLineContainer = crossSectionLineContainer ?? throw new ArgumentNullException(nameof(crossSectionLineContainer));
            UserSettings = userSettings ?? throw new ArgumentNullException(nameof(userSettings));
            ConstructionFileController = constructionFileController ?? throw new ArgumentNullException(nameof(constructionFileController));
            CustomizationModel = customizationModel ?? throw new ArgumentNullException(nameof(customizationModel));
        }
    }
}
