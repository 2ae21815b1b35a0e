/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.Shared.Dialogs.Views
{
    public partial class LegalNotesView : UserControl
    {
        public LegalNotesView()
        {
            InitializeComponent();
        }
    }
}
