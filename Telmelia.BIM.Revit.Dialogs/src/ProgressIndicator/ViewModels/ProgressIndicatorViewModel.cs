/*
 * Holds the bindable state of the progress window: visibility, title and description text, two
 * ProgressViewModel bars, and Apply and Cancel buttons. Each setter stores the value and then
 * raises PropertyChanged with the property name, so bound controls refresh. The bars and buttons
 * are get-only properties with initializers, so they are created once per instance and never
 * replaced.
 */
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Revit.Dialogs.Shared;

namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator.ViewModels;

public sealed class ProgressIndicatorViewModel : NotifyingObject
{
    // Visibility

    private bool _visible;

    public bool Visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
            // Raised on every set, even when the new value equals the old one.
            OnPropertyChanged(nameof(Visible));
        }
    }

    // Text
    #region TextTitle

    private string _textTitle = string.Empty;

    public string TextTitle
    {
        get
        {
            return _textTitle;
        }
        set
        {
            _textTitle = value;
            OnPropertyChanged(nameof(TextTitle));
        }
    }

    #endregion
    #region TextDescription

    private string _textDescription = string.Empty;

    public string TextDescription
    {
        get
        {
            return _textDescription;
        }
        set
        {
            _textDescription = value;
            OnPropertyChanged(nameof(TextDescription));
        }
    }

    #endregion

    // Progresses
    #region OverallProgress

    public ProgressViewModel OverallProgress { get; } = new ProgressViewModel();

    #endregion
    #region CurrentProgress

    public ProgressViewModel CurrentProgress { get; } = new ProgressViewModel();

    #endregion

    // Interactions
    #region ApplyButton

    public ButtonViewModel Apply { get; } = ButtonViewModel.CreateApply(true);

    /// <summary>
    /// Empty; all state comes from the field and property initializers.
    /// </summary>
    public ProgressIndicatorViewModel() { }

    #endregion
    #region CancelButton

    public ButtonViewModel Cancel { get; } = ButtonViewModel.CreateCancel(true);

    #endregion
}
