using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for DxfExportSettingsView.
/// </summary>
public partial class DxfExportSettingsView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DxfExportSettingsView"/> class.
    /// </summary>
    public DxfExportSettingsView() => InitializeComponent();
}
