/*
 * Shows a message text in a modal message box with a translated title and returns the boolean that
 * the shared view factory reports. The factory receives a view model built here.
 */
using System;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox.ViewModels;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox.Views;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;

public static class EnhancedMessageBoxViewFactory
{
  public static bool ShowDialog(string content, bool cancelable = false)
  {
    if (content == null) throw new ArgumentNullException(nameof(content));

    var viewModel = new EnhancedMessageBoxViewModel
    {
      Cancel =
      {
        Visible = cancelable,
        IsCancel = cancelable
      },
      Content =
      {
        Value = content
      },
      Title =
      {
        Value = TranslationSingleton.Instance.Tx("Hinweis")
      }
    };

    return ViewFactory.Show<EnhancedMessageBoxView>(viewModel, false);
  }
}
