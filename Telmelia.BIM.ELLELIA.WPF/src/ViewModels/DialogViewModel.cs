/*
 * Base view-model for a general dialog with up to five controls, each with its own visibility,
 * enabled state and translated text. Any of the four commands first checks that its button is both
 * enabled and visible, and otherwise does nothing. It then writes DialogResult and
 * DialogResultType through SetDialog. DoNotShowAgain is a plain flag that no command reads. By
 * default only Cancel and Primary are visible, and every control is enabled. Subclasses change
 * these observables to shape the dialog.
 */
using System;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// Represents a general dialog with several options:
/// <list type="bullet">
/// <item><description> Do not show this prompt again </description></item>
/// <item><description> Reset </description></item>
/// <item><description> Cancel </description></item>
/// <item><description> Ok (Secondary) </description></item>
/// <item><description> Ok (Primary) </description></item>
/// </list>
/// </summary>
public abstract class DialogViewModel : NotifyingObject
{
    public ObservableObject<bool> DoNotShowAgain { get; } = new(false);

    public ObservableObject<bool> DoNotShowAgainVisibility { get; } = new(false);

    public ObservableObject<bool> ResetVisibility { get; } = new(false);

    public ObservableObject<bool> CancelVisibility { get; } = new(true);

    public ObservableObject<bool> SecondaryVisibility { get; } = new(false);

    public ObservableObject<bool> PrimaryVisibility { get; } = new(true);

    public ObservableObject<bool> DoNotShowAgainEnabled { get; } = new(true);

    public ObservableObject<bool> ResetEnabled { get; } = new(true);

    public ObservableObject<bool> CancelEnabled { get; } = new(true);

    public ObservableObject<bool> SecondaryEnabled { get; } = new(true);

    public ObservableObject<bool> PrimaryEnabled { get; } = new(true);

    /// <summary>
    /// Texts are translated once, when the instance is created, with the German string as the
    /// fallback passed to Tx.
    /// </summary>
    public ObservableObject<string> DoNotShowAgainText { get; } = new(GlobalTranslation.Instance.Tx("Dialog nicht erneut anzeigen", TranslationKeys.Dialog.Windows.DoNotShowAgain));

    public ObservableObject<string> ResetText { get; } = new(GlobalTranslation.Instance.Tx("Zurücksetzen", TranslationKeys.Dialog.Windows.Reset));

    public ObservableObject<string> CancelText { get; } = new(GlobalTranslation.Instance.Tx("Abbrechen", TranslationKeys.Dialog.Windows.Abort));

    /// <summary>
    /// Secondary and Primary share the same key and default "OK", so a subclass that shows both
    /// needs to set at least one text itself.
    /// </summary>
    public ObservableObject<string> SecondaryText { get; } = new(GlobalTranslation.Instance.Tx("OK", TranslationKeys.Dialog.Window.ConfirmDialog));

    public ObservableObject<string> PrimaryText { get; } = new(GlobalTranslation.Instance.Tx("OK", TranslationKeys.Dialog.Window.ConfirmDialog));

    public ObservableObject<bool?> DialogResult { get; } = new(null);

    public RelayCommand Reset { get; }

    public RelayCommand Cancel { get; }

    public RelayCommand Secondary { get; }

    public RelayCommand Primary { get; }

    public string WindowTitle { get; }

    public DialogResultType DialogResultType { get; private set; }

    protected DialogViewModel(string windowTitle)
    {
        // A null title throws at once, before any command is created.
        WindowTitle = windowTitle ?? throw new ArgumentNullException(nameof(windowTitle));

        // ----- Commands ----- //
        Reset     = new RelayCommand(ResetCommand);
        Cancel    = new RelayCommand(CancelCommand);
        Secondary = new RelayCommand(OnSecondary);
        Primary   = new RelayCommand(OnPrimary);
    }

    private void ResetCommand(object parameter, EventArgs arguments)
    {
        // This guard makes a hidden or disabled button inert even if its command is invoked
        // directly, for example through a key binding.
        if (!ResetEnabled.Value || !ResetVisibility.Value)
            return;

        SetDialog(true, DialogResultType.Reset);
    }

    private void CancelCommand(object parameter, EventArgs arguments)
    {
        if (!CancelEnabled.Value || !CancelVisibility.Value)
            return;

        // Cancel is the only path that yields false; Reset, Secondary and Primary all yield true
        // and differ only in DialogResultType.
        SetDialog(false, DialogResultType.Cancel);
    }

    private void OnSecondary(object parameter, EventArgs arguments)
    {
        if (!SecondaryEnabled.Value || !SecondaryVisibility.Value)
            return;

        SetDialog(true, DialogResultType.Secondary);
    }

    private void OnPrimary(object parameter, EventArgs arguments)
    {
        if (!PrimaryEnabled.Value || !PrimaryVisibility.Value)
            return;

        SetDialog(true, DialogResultType.Primary);
    }

    private void SetDialog(bool result, DialogResultType resultType)
    {
        // DialogResultType is assigned after DialogResult, so code that reacts to the DialogResult
        // change cannot rely on DialogResultType already holding the new value.
        DialogResult.Value = result;
        DialogResultType   = resultType;
    }
}
