/*
 * Progress bar user control code-behind; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator.Views;

public partial class ProgressView : UserControl
{
    public ProgressView()
    {
        InitializeComponent();
    }
}
