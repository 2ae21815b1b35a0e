using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views
{
    public partial class VersionControlView : UserControl
    {
        public VersionControlView()
        {
            // Loads the paired XAML; named elements exist only after this call.
            InitializeComponent();
        }

        // Hands the hovered step to its MouseEnter command, with the step's index as the parameter the view model reads.
        private void OnItemMouseEnter(object sender, MouseEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is VersionControlItem item)
            {
                item.MouseEnter.Execute(item.Index);
            }
        }
    }
}
