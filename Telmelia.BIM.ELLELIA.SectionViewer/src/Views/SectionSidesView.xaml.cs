/*
 * Loads this user control's XAML layout and adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Views
{
	public partial class SectionSidesView : UserControl
	{
		public SectionSidesView()
		{
			InitializeComponent();
		}
	}
}
