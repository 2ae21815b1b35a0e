/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views
{
    public partial class TileSelectionView : UserControl
	{
		public TileSelectionView()
		{
			InitializeComponent();
		}
	}
}
