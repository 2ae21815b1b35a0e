/*
 * Mirrors the construction's color selection lock into an observable value for the ribbon. Only
 * the update step does work, and with no control events registered, changes flow one way from the
 * model to the control.
 */
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class ProfileColorLockRibbonController : RibbonController<ObservableObject<ColorSelectionLock>>
{
   //---------------- Constructor ----------------
   public ProfileColorLockRibbonController(RibbonControllerContent content, ObservableObject<ColorSelectionLock> control) : base(content, control) { }

   //---------------- Overrides ----------------
   protected override void OnRecreateControlContent(RibbonRecreationData recreationData) { }

   /// <summary>
   /// Assigns the current lock on every update, replacing whatever value the control held before.
   /// </summary>
   protected override void OnUpdateControlContent() { Control.Value = Content.Construction.ColorSelection.ColorSelectionLock; }

   protected override void OnRegisterControlEvents() { }

   protected override void OnUnregisterControlEvents() { }
}
