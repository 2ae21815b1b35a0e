/*
 * Creates the overview view bound to a view model built by the caller, using the shared factory.
 * It returns what the view's ShowDialog reports for the given main window handle.
 */
using System;
using Telmelia.BIM.Revit.Dialogs.OverviewDialog.ViewModels;
using Telmelia.BIM.Revit.Dialogs.OverviewDialog.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.OverviewDialog;

public static class OverviewViewFactory
{
  public static bool ShowDialog<T>(OverviewViewModel<T> overviewViewModel, IntPtr mainWindowHandle)
  {
    if (overviewViewModel == null) throw new ArgumentNullException(nameof(overviewViewModel));

    var view = ViewFactory.Create<OverviewView>(overviewViewModel);

    return view.ShowDialog(mainWindowHandle);
  }
}
