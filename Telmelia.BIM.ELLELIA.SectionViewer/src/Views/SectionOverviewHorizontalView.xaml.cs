/*
 * Loads the XAML layout of this overview control; it has no further code.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Views
{
	public partial class SectionOverviewHorizontalView : UserControl
	{
		public SectionOverviewHorizontalView()
		{
			InitializeComponent();
		}
	}
}
