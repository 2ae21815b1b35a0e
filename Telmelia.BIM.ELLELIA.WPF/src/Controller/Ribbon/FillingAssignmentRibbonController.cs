using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

/// <summary>
/// Controller for Ribbon FillingAssignment
/// </summary>
public sealed class FillingAssignmentRibbonController : RibbonController<RibbonCombo<FillingAssignmentItem>>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FillingAssignmentRibbonController"/> class.
    /// </summary>
    /// <param name="content">The Content.</param>
    /// <param name="control">The control.</param>
    public FillingAssignmentRibbonController(RibbonControllerContent content, RibbonCombo<FillingAssignmentItem> control)
        : base(content, control)
    {
    }

    /// <summary>
    /// Called when [recreate control content].
    /// </summary>
    /// <param name="recreationData">The recreation data.</param>
    protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
    {
        // Builds one item per filling assignment of the current system, so the drop-down always
        // mirrors the suite's list in the same order.
        List<FillingAssignmentItem> items = Content.Construction.ElevationGridPayload.SystemContainer.Suite.Item.FillingAssignments.Select(fillingAssignment => new FillingAssignmentItem(fillingAssignment)).ToList();
        // With no assignments the drop-down is disabled, as there would be nothing to choose from.
        Control.IsEnabled.Value = items.Count > 0;
        Control.Items.AddRange(items, true);
    }

    /// <summary>
    /// Called when [update control content].
    /// </summary>
    protected override void OnUpdateControlContent()
    {
        var elevationGridPayload = Content.Construction.ElevationGridPayload;
        // Selection is matched by reference to the construction's current assignment; if none
        // matches, the selection becomes null.
        Control.SelectedItem = Control.Items.FirstOrDefault(fillingItem => elevationGridPayload.FillingAssignment == fillingItem.FillingAssignment);
    }

    /// <summary>
    /// Called when [register control events].
    /// </summary>
    protected override void OnRegisterControlEvents()
    {
        Control.OnSelectedItemChanged += OnSelectedItemChanged;
    }

    /// <summary>
    /// Called when [unregister control events].
    /// </summary>
    protected override void OnUnregisterControlEvents()
    {
        Control.OnSelectedItemChanged -= OnSelectedItemChanged;
    }

    private void OnSelectedItemChanged(object sender, Shared.MVVM.ObjectInterchangedArguments<FillingAssignmentItem> arguments)
    {
        FillingAssignmentItem? fillingItem = arguments.ReplacingObject;
        // A cleared selection, or an item without an assignment, must not produce a change on the
        // construction.
        if (fillingItem?.FillingAssignment == null)
        {
            return;
        }

        // The change goes through a construction command so that it can be undone, labelled with
        // the translated text below.
        var command = new ChangeFillingAssignmentConstructionCommand(Content.Construction, fillingItem.FillingAssignment);
        CallOnEvaluateConstruction(command, new TranslatedText(() => GlobalTranslation.Instance.Tx("Glas gewechselt", 900, 178)));
    }
}
