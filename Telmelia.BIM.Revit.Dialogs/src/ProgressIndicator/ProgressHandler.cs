using Telmelia.BIM.Revit.Dialogs.ProgressIndicator.Views;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Revit.Dialogs.ProgressIndicator.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Shared;

namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator;

/// <summary>
/// Wraps one progress window for callers on other threads. Every read, write and event subscription
/// goes through the DispatcherInvoker bound to the view, because the view model is created on the
/// window's own thread.
/// </summary>
public sealed class ProgressHandler
{
    private readonly ProgressIndicatorViewModel _progressIndicatorViewModel;

    private readonly DispatcherInvoker _dispatcherInvoker;

    /// <summary>
    ///     Verifies that the given <paramref name="progressIndicatorView" /> and
    ///     <paramref name="progressIndicatorViewModel" /> are not null and
    ///     initializes a new instance of the <see cref="ProgressHandler" /> class.
    /// </summary>
    /// <param name="progressIndicatorView">
    ///     The given <see cref="ProgressIndicatorView" /> to use
    ///     for this <see cref="ProgressHandler" />.
    /// </param>
    /// <param name="progressIndicatorViewModel">
    ///     The given <see cref="ProgressIndicatorViewModel" /> to use
    ///     for this <see cref="ProgressHandler" />.
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when <paramref name="progressIndicatorView" /> or
    ///     <paramref name="progressIndicatorViewModel" /> equals null.
    /// </exception>
    public ProgressHandler(ProgressIndicatorView progressIndicatorView, ProgressIndicatorViewModel progressIndicatorViewModel)
    {
        if (progressIndicatorView is null)
        {
            throw new ArgumentNullException(nameof(progressIndicatorView));
        }

        _progressIndicatorViewModel = progressIndicatorViewModel ?? throw new ArgumentNullException(nameof(progressIndicatorViewModel));

        // The view is used only to build this invoker and is not stored. The view model is kept
        // because every dispatched call reads or writes it.
        _dispatcherInvoker = new DispatcherInvoker(progressIndicatorView, LoggerSingleton.Instance);

        // Each bar gets its own handler, built from the named child view and the matching child
        // view model, so the two bars are updated independently.
        OverallProgress = new SubProgressHandler(progressIndicatorView.OverallProgress, progressIndicatorViewModel.OverallProgress);
        CurrentProgress = new SubProgressHandler(progressIndicatorView.CurrentProgress, progressIndicatorViewModel.CurrentProgress);
    }

    /// <summary>
    ///     Gets the <see cref="SubProgressHandler" /> for the overall progress.
    /// </summary>
    public SubProgressHandler OverallProgress { get; }

    /// <summary>
    ///     Gets the <see cref="SubProgressHandler" /> for the current progress.
    /// </summary>
    public SubProgressHandler CurrentProgress { get; }

    /// <summary>
    ///     Shows the progress indicator view.
    /// </summary>
    public void Show()
    {
        // Visible is bound to the window's Visibility through a BooleanToVisibilityConverter, so
        // false collapses the window rather than closing it.
        _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Visible = true);
    }

    /// <summary>
    ///     Hides the progress indicator view.
    /// </summary>
    public void Hide()
    {
        _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Visible = false);
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ProgressIndicatorViewModel.TextTitle" />' property.
    ///     The value is returned from the <see cref="ProgressIndicatorViewModel" />.
    /// </summary>
    public string TextTitle
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressIndicatorViewModel.TextTitle);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.TextTitle = value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ProgressIndicatorViewModel.TextDescription" />' property.
    ///     The value is returned from the <see cref="ProgressIndicatorViewModel" />.
    /// </summary>
    public string TextDescription
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressIndicatorViewModel.TextDescription);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.TextDescription = value);
        }
    }

    /// <summary>
    ///     Event to subscribe to when the <see cref="ProgressIndicatorViewModel.Apply" /> button is clicked.
    /// </summary>
    public event EventHandler OnPressedApply
    {
        add
        {
            // Subscribing is dispatched as well, so the handler list is changed only on the
            // window's thread.
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Apply.Clicked.OnExecute += value);
        }
        remove
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Apply.Clicked.OnExecute -= value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ButtonViewModel.IsEnabled" />' property.
    ///     The value is returned from the '<see cref="ProgressIndicatorViewModel.Apply" />'.
    /// </summary>
    public bool ApplyEnabled
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressIndicatorViewModel.Apply.IsEnabled);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Apply.IsEnabled = value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ButtonViewModel.Visible" />' property.
    ///     The value is returned from the '<see cref="ProgressIndicatorViewModel.Apply" />'.
    /// </summary>
    public bool ApplyVisible
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressIndicatorViewModel.Apply.Visible);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Apply.Visible = value);
        }
    }

    /// <summary>
    ///     Event to subscribe to when the <see cref="ProgressIndicatorViewModel.Cancel" /> button is clicked.
    /// </summary>
    public event EventHandler OnPressedCancel
    {
        add
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Cancel.Clicked.OnExecute += value);
        }
        remove
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Cancel.Clicked.OnExecute -= value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ButtonViewModel.IsEnabled" />' property.
    ///     The value is returned from the '<see cref="ProgressIndicatorViewModel.Cancel" />'.
    /// </summary>
    public bool CancelEnabled
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressIndicatorViewModel.Cancel.IsEnabled);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Cancel.IsEnabled = value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ButtonViewModel.Visible" />' property.
    ///     The value is returned from the '<see cref="ProgressIndicatorViewModel.Cancel" />'.
    /// </summary>
    public bool CancelVisible
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressIndicatorViewModel.Cancel.Visible);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressIndicatorViewModel.Cancel.Visible = value);
        }
    }

    /// <summary>
    ///     Waits until the <see cref="ProgressIndicatorViewModel.Apply" /> or
    ///     <see cref="ProgressIndicatorViewModel.Cancel" /> button is clicked
    ///     or the <see cref="DispatcherInvoker.TryGetDispatcher" /> failed
    ///     to get a vaild '<see cref="Dispatcher" />'.
    /// </summary>
    /// <returns>
    ///     A nullable <see cref="bool" /> with the value <b>'true'</b> always when the
    ///     <b>'<see cref="ProgressIndicatorViewModel.Apply" />'</b> button was pressed,
    ///     <b>'false'</b> always when the <b>'<see cref="ProgressIndicatorViewModel.Cancel" />'</b> button was pressed or
    ///     <b>'null'</b> when there is no valid <see cref="Dispatcher" />.
    /// </returns>
    /// <remarks>
    ///     Please guard this call up to make sure that
    ///     <b>'<see cref="ProgressIndicatorViewModel.Apply.Visible" />'</b> or
    ///     <b>'<see cref="ProgressIndicatorViewModel.Cancel.Visible" />'</b>
    ///     are both <b>true</b> using the methods
    ///     <see cref="ApplyVisible" /> and <see cref="CancelVisible" />
    ///     to make sure that the called methods can actually be called.
    /// </remarks>
    public bool? WaitForDialogResult()
    {
        DialogResetEventHandler dialogResetEventHandler = new DialogResetEventHandler();
        // Only a button that is both enabled and visible counts as clickable. A disabled or hidden
        // button is never waited on.
        bool isApplyClickable = ApplyEnabled && ApplyVisible;
        bool isCancelClickable = CancelEnabled && CancelVisible;
        // With no clickable button nothing could end the wait, so this returns null at once.
        if (!isApplyClickable && !isCancelClickable)
        {
            return null;
        }

        if (isApplyClickable)
        {
            OnPressedApply += dialogResetEventHandler.OnApplyCallback;
        }

        if (isCancelClickable)
        {
            OnPressedCancel += dialogResetEventHandler.OnCancelCallback;
        }

        // Set when the window's thread is gone, so the result is null rather than whatever the
        // handler holds.
        bool isDispatcherGone = false;

        // The wait runs in one-second slices so that a shut-down dispatcher is noticed. Without
        // this the caller could block forever once the window thread has ended.
        while (!dialogResetEventHandler.WaitOne(1000))
        {
            if (!_dispatcherInvoker.TryGetDispatcher(out System.Windows.Threading.Dispatcher? dispatcher))
            {
                isDispatcherGone = true;
                break;
            }
        }

        // Removed again after the wait so that a later click does not reach this single-use
        // handler.
        if (isApplyClickable)
        {
            OnPressedApply -= dialogResetEventHandler.OnApplyCallback;
        }

        if (isCancelClickable)
        {
            OnPressedCancel -= dialogResetEventHandler.OnCancelCallback;
        }

        // A normal end returns the handler's result; an ended dispatcher always yields null.
        if (!isDispatcherGone)
        {
            return dialogResetEventHandler.DialogResult;
        }

        return null;
    }
}
