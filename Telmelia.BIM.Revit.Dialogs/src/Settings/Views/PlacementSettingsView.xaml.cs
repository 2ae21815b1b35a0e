/*
 * Code-behind for a PartialSettingsControl section; it only loads its XAML markup.
 */
using Telmelia.BIM.Revit.Dialogs.Settings.Controls;

namespace Telmelia.BIM.Revit.Dialogs.Settings.Views;

public partial class PlacementSettingsView : PartialSettingsControl
{
    public PlacementSettingsView()
    {
        InitializeComponent();
    }
}
