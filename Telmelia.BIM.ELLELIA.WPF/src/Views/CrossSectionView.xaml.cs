using System.Windows;
using System.Windows.Controls;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for CrossSectionView.xaml.
/// </summary>
public partial class CrossSectionView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CrossSectionView"/> class.
    /// </summary>
    public CrossSectionView() => InitializeComponent();

    // Hands the drawing area's size to the view model, which fits the drawing into it.
    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (DataContext is CrossSectionViewModel viewModel)
        {
            viewModel.Width = e.NewSize.Width;
            viewModel.Height = e.NewSize.Height;
        }
    }
}
