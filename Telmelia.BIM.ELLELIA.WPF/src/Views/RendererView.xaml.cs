using System.Windows;
using System.Windows.Controls;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for RendererView.xaml.
/// </summary>
public partial class RendererView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; named elements stay null until it runs.
    /// </summary>
    public RendererView() { this.InitializeComponent(); }

    // Hands the drawing area's size to the view model, which fits the drawing into it.
    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (DataContext is RendererViewModel viewModel)
        {
            viewModel.Width = e.NewSize.Width;
            viewModel.Height = e.NewSize.Height;
        }
    }
}
