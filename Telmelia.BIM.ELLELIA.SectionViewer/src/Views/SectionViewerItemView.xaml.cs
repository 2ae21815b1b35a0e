/*
 * Loads this user control's XAML layout and adds no other logic.
 */
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Views
{
	public partial class SectionViewerItemView : UserControl
	{
		public SectionViewerItemView()
		{
			InitializeComponent();
		}
	}
}
