/*
 * Code-behind for a StackPanel that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.Shared.Dialogs.Views
{
    public partial class InfoView : StackPanel
    {
        public InfoView()
        {
            InitializeComponent();
        }
    }
}
