/*
 * Code-behind for the instance assignment window. Its constructor only loads the XAML markup.
 */
using System.Windows;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Views
{
    /// <summary>
    /// Interaction logic for AssignInstanceWindowView.xaml
    /// </summary>
    public partial class AssignInstanceWindowView : Window
    {
        public AssignInstanceWindowView()
        {
            InitializeComponent();
        }
    }
}
