/*
 * Defines the contract shared by all ribbon controllers and a generic base that ties a bundle of
 * model objects to a notifying control. Callers use the public methods, which check input or
 * registration state before delegating to the protected hooks a subclass implements. Subclasses
 * report edits by passing a construction command and commit message to CallOnEvaluateConstruction,
 * which raises OnEvaluateConstruction for any subscriber. A flag tracks registration so the
 * register and unregister hooks do not run twice in a row.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public interface IRibbonController
{
   //====================
   void RecreateControlContent(RibbonRecreationData recreationData);

   //====================
   void UpdateControlContent();

   //====================
   void RegisterControlEvents();

   void UnregisterControlEvents();
}

public abstract class RibbonController<T> : IRibbonController where T : NotifyingObject
{
   //---------------- Fields ----------------
   public delegate void EvaluateConstructionCommand(IConstructionCommand constructionCommand, TranslatedText commitMessage);
   /// <summary>
   /// Raised only through CallOnEvaluateConstruction; with no subscriber the null-conditional
   /// invoke does nothing.
   /// </summary>
   public event EvaluateConstructionCommand? OnEvaluateConstruction;

   //---------------- Constructor ----------------
   protected RibbonController(RibbonControllerContent content, T control)
   {
      Content = content ?? throw new ArgumentNullException(nameof(content));
      Control = control ?? throw new ArgumentNullException(nameof(control));
   }

   //---------------- Properties ----------------
   protected RibbonControllerContent Content { get; }
   protected T Control { get; }

   //---------------- Methods ----------------
   protected abstract void OnRecreateControlContent(RibbonRecreationData recreationData);

   protected abstract void OnUpdateControlContent();

   protected abstract void OnRegisterControlEvents();

   protected abstract void OnUnregisterControlEvents();

   //---------------- Evaluation methods ----------------
   protected void CallOnEvaluateConstruction(IConstructionCommand constructionCommand, TranslatedText commitMessage)
   {
      if (constructionCommand is null)
         throw new ArgumentNullException(nameof(constructionCommand));
      if (commitMessage is null)
         throw new ArgumentNullException(nameof(commitMessage));

      OnEvaluateConstruction?.Invoke(constructionCommand, commitMessage);
   }

   //---------------- IRibbonController implementation ----------------
   public void RecreateControlContent(RibbonRecreationData recreationData)
   {
      if (recreationData == null)
         throw new ArgumentNullException(nameof(recreationData));

      OnRecreateControlContent(recreationData);
   }

   public void UpdateControlContent() => OnUpdateControlContent();

   //====================
   public bool ControlEventsRegistered { get; private set; }

   public void RegisterControlEvents()
   {
      // Returns early when already registered, so handlers are not attached twice. The flag is set
      // only after the hook returns, so a throwing hook leaves it false.
      if (ControlEventsRegistered) return;

      OnRegisterControlEvents();

      ControlEventsRegistered = true;
   }

   public void UnregisterControlEvents()
   {
      // Mirrors the register guard: the hook runs only after a successful registration, and the
      // flag is cleared only after the hook returns.
      if (!ControlEventsRegistered) return;

      OnUnregisterControlEvents();

      ControlEventsRegistered = false;
   }
}

public sealed record RibbonControllerContent(Construction Construction, StatusHandler StatusHandler, ElevationBridge ElevationBridge);
