/*
 * Drives one ribbon button that assigns this controller's filling type to the surfaces the status
 * handler marks as affected. Updates check the button when all affected surfaces share that type,
 * and enable it only when the type differs and the elevation grid can supply it. A click wraps the
 * affected surfaces in a change-filling-type command evaluated by the base controller.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;
using System;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class FillingTypeRibbonController : RibbonController<RibbonButtonViewModel>
{
    private readonly FillingType _fillingType;

    public FillingTypeRibbonController(RibbonControllerContent content, RibbonButtonViewModel control, FillingType fillingType) : base(content, control)
    {
        _fillingType = fillingType;
    }

    protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
    {
        // nothing to do here
    }

    protected override void OnUpdateControlContent()
    {
        var insertions = Content.StatusHandler.Get(StatusType.AFFECTED).GetAffectedData<Surface>();

        if (insertions.Count > 0)
        {
            var portalframe = Content.Construction.ElevationGridPayload;
            var fillingTypes = insertions.Select(t => t.GetFilling().FillingType).Distinct().ToList();
            // A mixed selection, such as two surfaces with different filling types, gives two
            // distinct entries, so active falls back to the default value instead of any real
            // type.
            var active = fillingTypes.Count == 1 ? fillingTypes[0] : default;
            Control.IsChecked!.Value = active == _fillingType;
            // Needs a filling registered for this type in the grid's assignment; a mixed selection
            // can still enable it.
            Control.IsEnabled!.Value = active != _fillingType && portalframe.FillingAssignment.TryGetFilling(_fillingType, out _);
        }
        else
        {
            Control.IsChecked!.Value = false;
            Control.IsEnabled!.Value = false;
        }
    }

    protected override void OnRegisterControlEvents()
    {
        Control.Clicked.OnExecute += OnExecuteClicked;
    }

    protected override void OnUnregisterControlEvents()
    {
        Control.Clicked.OnExecute -= OnExecuteClicked;
    }

    private void OnExecuteClicked(object? sender, EventArgs e)
    {
        var affectedProfileMembers = Content.StatusHandler.Get(StatusType.AFFECTED).GetAffectedData<Surface>();
        // Skips the command when nothing is affected or every surface already has this type;
        // otherwise all affected surfaces go to the command, including ones already of this type.
        if (affectedProfileMembers.Count == 0 ||
            affectedProfileMembers.All(profmeminsertion => profmeminsertion.GetFilling().FillingType == _fillingType))
        {
            return;
        }
        var command = new ChangeFillingTypeConstructionCommand(Content.Construction, _fillingType, affectedProfileMembers);
        // The lambda defers translating the label until it is read.
        CallOnEvaluateConstruction(command, new TranslatedText(() => GlobalTranslation.Instance.Tx("Füllungstyp geändert", 900, 514)));
    }
}
