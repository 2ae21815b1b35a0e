using Telmelia.BIM.Revit.Dialogs.ProgressIndicator.Views;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Revit.Dialogs.ProgressIndicator.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Shared;

namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator;

/// <summary>
/// Drives one progress bar from any thread. Each property call is a separate dispatched call, so
/// setting min, max and current runs three updates, and the percentage text is recomputed after
/// each one.
/// </summary>
public sealed class SubProgressHandler
{
    private readonly ProgressViewModel _progressViewModel;

    private readonly DispatcherInvoker _dispatcherInvoker;

    /// <summary>
    ///     Verifies that the given <paramref name="progressView" /> and <paramref name="progressViewModel" />
    ///     are both not null and initializes a new instance of the <see cref="SubProgressHandler" /> class.
    /// </summary>
    /// <param name="progressView">
    ///     The <see cref="ProgressView" /> for the given
    ///     <paramref name="progressViewModel" />.
    /// </param>
    /// <param name="progressViewModel">
    ///     The current <see cref="ProgressViewModel" /> of the
    ///     given <paramref name="progressView" />.
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when <paramref name="progressView" /> or <paramref name="progressViewModel" />
    ///     are both equal to null.
    /// </exception>
    public SubProgressHandler(ProgressView progressView, ProgressViewModel progressViewModel)
    {
        if (progressView is null)
        {
            throw new ArgumentNullException(nameof(progressView));
        }

        _progressViewModel = progressViewModel ?? throw new ArgumentNullException(nameof(progressViewModel));

        // The view only decides which dispatcher is used; it is not stored.
        _dispatcherInvoker = new DispatcherInvoker(progressView, LoggerSingleton.Instance);
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ProgressViewModel.DescriptionText" />' property.
    ///     The property of the <see cref="ProgressViewModel" /> is returned by this property.
    /// </summary>
    public string DescriptionText
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressViewModel.DescriptionText);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressViewModel.DescriptionText = value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ProgressViewModel.MinimumStep" />' property.
    ///     The property of the <see cref="ProgressViewModel" /> is returned by this property.
    /// </summary>
    public int MinimumStep
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressViewModel.MinimumStep);
        }
        set
        {
            // No check is made that min is below max or that current lies between them.
            _dispatcherInvoker.SetDispatched(() => _progressViewModel.MinimumStep = value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ProgressViewModel.MaximumStep" />' property.
    ///     The property of the <see cref="ProgressViewModel" /> is returned by this property.
    /// </summary>
    public int MaximumStep
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressViewModel.MaximumStep);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressViewModel.MaximumStep = value);
        }
    }

    /// <summary>
    ///     Gets and sets the '<see cref="ProgressViewModel.CurrentStep" />' property.
    ///     The property of the <see cref="ProgressViewModel" /> is returned by this property.
    /// </summary>
    public int CurrentStep
    {
        get
        {
            return _dispatcherInvoker.GetDispatched(() => _progressViewModel.CurrentStep);
        }
        set
        {
            _dispatcherInvoker.SetDispatched(() => _progressViewModel.CurrentStep = value);
        }
    }
}
