/*
 * Main window model that builds its construction by importing a construction XML element. When the
 * import needs a system, the user picks one through a suite choice dialog followed by a system
 * selection.
 */
using System.Xml.Linq;

using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.SystemSelector;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models;

public sealed class MainWindowXmlModel : MainWindowModel
{
    public MainWindowXmlModel(StartupInformations startupInformations, string originFilePath, XElement constructionXml) : base(startupInformations, originFilePath)
    {
        ConstructionXml = constructionXml ?? throw new ArgumentNullException(nameof(constructionXml));
    }

    public XElement ConstructionXml { get; }

    /// <summary>
    /// The construction is always created and handed out, even when the import reports failure
    /// through the return value.
    /// </summary>
    public override bool TryCreateConstruction(out Construction construction)
    {
        construction = CreateBasicConstructionInstance();

        var constructionImporter = new VerboseConstructionImporter(construction, StartupInformations);
        return constructionImporter.ImportVerbose(ConstructionXml, SelectSystemForPositionImport);
    }

    /// <summary>
    /// Supplied to the importer as its system-picking callback. It returns false, with a null
    /// container, when the user declines the suite choice or the group selection fails.
    /// </summary>
    private bool SelectSystemForPositionImport(Construction construction, out SystemContainer? systemContainer)
    {
        systemContainer = null;

        if (!SuiteChoiceDialogHandler.ShowSelectSuiteChoice())
            return false;

        var systemSelection = new SystemSelection(StartupInformations);
        if (!systemSelection.TrySelectGroup(out var systemSelectionDialogResult, false))
            return false;

        switch (systemSelectionDialogResult)
        {
            // Choosing a file instead of a system has no meaning while importing a position, so it
            // throws instead of returning false.
            case SystemSelectionSelectedFile:
                throw new InvalidOperationException("Unable to select file when importing actual position.");

            case SystemSelectionSelectedLiftAndSlide selectedLiftAndSlide:
                systemContainer = selectedLiftAndSlide.SystemContainer;
                return true;

            case SystemSelectionSelectedSuite selectedSuite:
                systemContainer = selectedSuite.SystemContainer;
                return true;

            default:
                throw new ArgumentOutOfRangeException(nameof(systemSelectionDialogResult));
        }
    }
}
