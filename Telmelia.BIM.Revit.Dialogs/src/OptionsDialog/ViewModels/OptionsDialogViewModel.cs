/*
 * Holds the state of a dialog where the user picks one typed option. Selecting an entry enables
 * Apply, and Apply or Cancel writes true or false into Result. OptionEntry pairs the display text
 * with a tag value supplied by the caller. The handlers are wired in the constructor, after the
 * property initializers have created the buttons and the option source.
 */
using System;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Revit.Dialogs.Shared;

namespace Telmelia.BIM.Revit.Dialogs.OptionsDialog.ViewModels;

public sealed class OptionEntry<T>
{
  public OptionEntry(string text, T tag)
  {
    // Text must not be null. Tag may be any value, including null or default.
    Text = text ?? throw new ArgumentNullException(nameof(text));
    Tag = tag;
  }

  public string Text { get; }

  public T Tag { get; }
}

public sealed class OptionsDialogViewModel<T> : NotifyingObject
{
  public OptionsDialogViewModel()
  {
    Apply.Clicked.OnExecute += OnApply;
    Cancel.Clicked.OnExecute += OnCancel;

    Options.OnSelectedItemChanged += OnSelected;
  }

  public ObservableObject<bool?> Result { get; } = new ObservableObject<bool?>();

  public ObservableObject<string?> Title { get; } = new ObservableObject<string?>();

  public ObservableObject<string?> Message { get; } = new ObservableObject<string?>();

  public ButtonViewModel Apply { get; } = ButtonViewModel.CreateApply(false);

  public ButtonViewModel Cancel { get; } = ButtonViewModel.CreateCancel();

  public ComboItemSource<OptionEntry<T>?> Options { get; } = new ComboItemSource<OptionEntry<T>?>();

  private void OnApply(object? sender, EventArgs e)
  {
    Result.Value = true;
  }

  private void OnCancel(object? sender, EventArgs e)
  {
    Result.Value = false;
  }

  private void OnSelected(object? sender, ObjectInterchangedArguments<OptionEntry<T>?> e)
  {
    // Apply is disabled again when the selection is cleared to null or the item list is empty.
    Apply.IsEnabled = Options.SelectedItem != null && Options.Items.Count != 0;
  }
}
