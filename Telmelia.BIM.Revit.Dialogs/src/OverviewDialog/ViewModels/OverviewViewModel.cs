/*
 * Holds the data of an overview dialog: title, header and footer texts, a collection of tree item
 * view models, and Apply and Cancel buttons. The constructor subscribes handlers so that Apply
 * sets Result to true and Cancel sets it to false.
 */
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.OverviewDialog.ViewModels;

public sealed class OverviewViewModel<T> : NotifyingObject
{
  public OverviewViewModel()
  {
    // These lambdas are not stored anywhere, so these subscriptions cannot be removed later.
    Apply.Clicked.OnExecute += (sender, args) => { Result.Value = true; };
    Cancel.Clicked.OnExecute += (sender, args) => { Result.Value = false; };
  }

  public ObservableObject<bool?> Result { get; } = new ObservableObject<bool?>();

  public ObservableObject<string?> Title { get; } = new ObservableObject<string?>();

  public ObservableObject<string?> Header { get; } = new ObservableObject<string?>();

  public ObservableObject<string?> Footer { get; } = new ObservableObject<string?>();

  public ObservableCollectionRange<TreeViewModel<T>> Items { get; } = new ObservableCollectionRange<TreeViewModel<T>>();

  public ButtonViewModel Apply { get; } = ButtonViewModel.CreateApply();

  public ButtonViewModel Cancel { get; } = ButtonViewModel.CreateCancel();
}
