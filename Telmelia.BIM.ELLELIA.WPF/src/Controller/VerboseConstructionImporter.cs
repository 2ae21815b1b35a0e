/*
 * Runs a ConstructionImporter on an elevation XML element and turns its result into a yes-or-no
 * answer. It shows the importer's message to the user when the import failed or was only partial.
 * The importer is built once per instance for the given construction, using the data accessor
 * group from the startup information.
 */
using System;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class VerboseConstructionImporter
    {
        private readonly ConstructionImporter _constructionImporter;
        
        public VerboseConstructionImporter(Construction construction, StartupInformations startupInformations)
        {
            if (construction == null)
            {
                throw new ArgumentNullException(nameof(construction));
            }
            
            if (startupInformations == null)
            {
                throw new ArgumentNullException(nameof(startupInformations));
            }
                        
            // The last argument is true only for the Licensed licensing type.
            _constructionImporter = new ConstructionImporter(construction, startupInformations.DataAccessorContainerGroup, startupInformations.LoginData.LicensingType == LicensingType.Licensed);
        }
        
        public bool ImportVerbose(XElement elevationElement, ConstructionImporter.SelectSystemCallback selectSystemCallback)
        {
            if (elevationElement == null)
            {
                throw new ArgumentNullException(nameof(elevationElement));
            }
            
            if (selectSystemCallback == null)
            {
                throw new ArgumentNullException(nameof(selectSystemCallback));
            }
            
            ConstructionImporterResult result = _constructionImporter.Import(elevationElement, selectSystemCallback);

            // The return value tells whether the construction changed: Unchanged and Failed give
            // false, Partially and Changed give true, and any other state throws.
            switch (result.ImportState)
            {
                case ConstructionImportState.Unchanged:
                    return false;
                case ConstructionImportState.Failed:
                    CustomMessageBox.ShowErrorMessage(result.Message);
                    return false;
                case ConstructionImportState.Partially:
                    // A partial import still counts as a change, so the warning comes with a true
                    // result.
                    CustomMessageBox.ShowWarningMessage(result.Message, false);
                    return true;
                case ConstructionImportState.Changed:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result.ImportState), result.ImportState, null);
            }
        }
    }
}
