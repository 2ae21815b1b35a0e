/*
 * Options dialog window code-behind: loads its XAML, then calls
 * WindowHelper.DisableMinimizeMaximize once the native window handle exists.
 */
using System.Windows;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.OptionsDialog.Views;

public partial class OptionsDialogView
{
    public OptionsDialogView()
    {
        InitializeComponent();
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
        new WindowHelper(this).DisableMinimizeMaximize();
        base.OnSourceInitialized(e);
    }
}
