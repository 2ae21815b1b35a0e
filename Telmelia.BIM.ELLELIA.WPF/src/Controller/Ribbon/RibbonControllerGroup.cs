/*
 * A composite controller that forwards each IRibbonController call to every controller in its set,
 * so a whole ribbon can be handled with one call. The HashSet ignores a controller added twice,
 * and its iteration order is not defined, so children must not depend on running after one
 * another.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class RibbonControllerGroup : IRibbonController
{
   //---------------- Properties ----------------
   public HashSet<IRibbonController> Controllers { get; } = new();

   //---------------- IRibbonController implementation ----------------
   public void RecreateControlContent(RibbonRecreationData recreationData)
   {
      // The check runs before any child is called, so a null argument fails without a partial
      // recreation.
      if (recreationData == null)
         throw new ArgumentNullException(nameof(recreationData));

      foreach (var controller in Controllers)
      {
         controller.RecreateControlContent(recreationData);
      }
   }

   public void UpdateControlContent()
   {
      foreach (var controller in Controllers)
      {
         controller.UpdateControlContent();
      }
   }

   public void RegisterControlEvents()
   {
      foreach (var controller in Controllers)
      {
         controller.RegisterControlEvents();
      }
   }

   public void UnregisterControlEvents()
   {
      foreach (var controller in Controllers)
      {
         controller.UnregisterControlEvents();
      }
   }
}
