/*
 * Shows one color selection type of the construction in the ribbon as an observable color item.
 * The type is fixed for each instance by the constructor. Each update rebuilds the item from the
 * current suite and the construction's color selection entry for that type. Recreation and the
 * event hooks do nothing.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class ProfileColorTypeRibbonController : RibbonController<ObservableObject<ColorItem>>
{
   //---------------- Fields ----------------
   private readonly ColorSelectionType _colorSelectionType;

   //---------------- Constructor ----------------
   public ProfileColorTypeRibbonController(RibbonControllerContent content, ObservableObject<ColorItem> control, ColorSelectionType colorSelectionType) : base(content, control)
   {
      // Used as the key into the color selection on every update, so one instance always reflects
      // the same type.
      _colorSelectionType = colorSelectionType;
   }

   //---------------- Overrides ----------------
   protected override void OnRecreateControlContent(RibbonRecreationData recreationData) { }

   protected override void OnUpdateControlContent()
   {
      Control.Value = ColorItem.CreateItemFromSuite(Content.Construction.ElevationGridPayload.SystemContainer.Suite.Item, Content.Construction.ColorSelection[_colorSelectionType]);
   }

   protected override void OnRegisterControlEvents() { }

   protected override void OnUnregisterControlEvents() { }
}
