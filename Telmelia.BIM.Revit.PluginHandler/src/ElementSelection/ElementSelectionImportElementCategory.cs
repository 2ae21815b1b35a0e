/*
 * Holds one category choice: the classification, its translated display text and an editable sill
 * height seeded from an integer.
 */
namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection;

using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration;

public sealed class ElementSelectionImportElementCategory
{
    #region constructor

    public ElementSelectionImportElementCategory(ElementClassification classification, int sillHeight)
    {
        Classification  = classification;
        DisplayText     = EnumTranslation.Get(classification);
        // Written with invariant culture so the text does not depend on the user's locale.
        this.SillHeight.InputValue = sillHeight.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    #endregion

    #region properties

    public ElementClassification Classification { get; }

    public string DisplayText                          { get; }

    public IntegerValueViewModel SillHeight { get; } = new (0, 100000);

    #endregion
}
