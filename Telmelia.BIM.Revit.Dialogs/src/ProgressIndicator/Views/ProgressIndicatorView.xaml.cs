using System.Windows;
using System.Windows.Interop;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator.Views;

public partial class ProgressIndicatorView
{
    // This view was already shown and following calls should be denied since it was already shown before
    private bool _viewAlreadyShown;

    public ProgressIndicatorView()
    {
        InitializeComponent();
        new Microsoft.Xaml.Behaviors.DefaultTriggerAttribute(typeof(Trigger), typeof(Microsoft.Xaml.Behaviors.TriggerBase), null);
    }

    /// <summary>
    /// The window handle exists from this point, so minimize and maximize can be turned off here.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
        new WindowHelper(this).DisableMinimizeMaximize();
        base.OnSourceInitialized(e);
    }

    protected override void OnContentRendered(EventArgs e)
    {
        base.OnContentRendered(e);

        // Check that the view was already shown before and only execute it once
        if (_viewAlreadyShown)
        {
            return;
        }

        _viewAlreadyShown = true;

        WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);

        // The owner is needed only to centre the window when it is first shown. After that the
        // window is no longer owned by it.
        if (windowInteropHelper.Owner != IntPtr.Zero)
        {
            windowInteropHelper.Owner = IntPtr.Zero;
        }
    }
}
