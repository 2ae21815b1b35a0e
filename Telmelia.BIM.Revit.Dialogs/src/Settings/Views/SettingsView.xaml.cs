/*
 * Code-behind of the settings window; it loads its markup and turns off the minimize and maximize
 * buttons.
 */
using System;
using System.Windows;
using Microsoft.Xaml.Behaviors;
using Telmelia.BIM.Shared.Windows.MVVM;
using WindowHelper = Telmelia.BIM.Shared.Windows.MVVM.WindowHelper;

namespace Telmelia.BIM.Revit.Dialogs.Settings.Views;

public partial class SettingsView
{
    public SettingsView()
    {
        InitializeComponent();
        new DefaultTriggerAttribute(typeof(Trigger), typeof(Microsoft.Xaml.Behaviors.TriggerBase));
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
        // Done here because the native window handle exists only once the source is initialized.
        new WindowHelper(this).DisableMinimizeMaximize();
        base.OnSourceInitialized(e);
    }
}
