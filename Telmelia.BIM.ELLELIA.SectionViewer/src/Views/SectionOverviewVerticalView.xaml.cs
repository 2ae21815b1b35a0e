/*
 * Loads the XAML layout of this overview control; no further code.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Views
{
	public partial class SectionOverviewVerticalView : UserControl
	{
		public SectionOverviewVerticalView()
		{
			InitializeComponent();
		}
	}
}
