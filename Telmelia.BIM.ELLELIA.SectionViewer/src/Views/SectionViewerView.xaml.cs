/*
 * Main window. It loads its XAML and closes itself when Escape is pressed without modifiers and no
 * earlier handler consumed the key.
 */
using System.Windows;
using System.Windows.Input;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Views
{
	public partial class SectionViewerView : Window
	{
		public SectionViewerView()
		{
			InitializeComponent();
		}

		protected override void OnKeyDown(KeyEventArgs keyEventArgs)
		{
			base.OnKeyDown(keyEventArgs);

			if (!keyEventArgs.Handled &&
				keyEventArgs.Key == Key.Escape &&
				Keyboard.Modifiers == ModifierKeys.None)
			{
				Close();
			}
		}
	}
}
