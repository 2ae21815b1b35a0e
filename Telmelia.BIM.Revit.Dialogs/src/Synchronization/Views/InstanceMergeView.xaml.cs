/*
 * Code-behind for the merge table control. It adds a Scrollable dependency property and a
 * mouse-wheel handler for the DataGrid. While Scrollable is false, the handler turns each wheel
 * event into a one-line scroll on the ancestor ScrollViewer found by GetVisualParent, so that
 * ancestor scrolls instead of the grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telmelia.BIM.Shared.Windows.MVVM.Extensions;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Views
{
    /// <summary>
    /// Interaction logic for InstanceMergeView.xaml
    /// </summary>
    public partial class InstanceMergeView : UserControl
    {
        public InstanceMergeView()
        {
            InitializeComponent();
        }

        public bool Scrollable
        {
            get
            {
                return (bool)GetValue(ScrollableProperty);
            }
            set
            {
                SetValue(ScrollableProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so Scrollable defaults to false and wheel events are
        /// redirected until it is set to true.
        /// </summary>
        public static readonly DependencyProperty ScrollableProperty =
            DependencyProperty.Register(nameof(Scrollable), typeof(bool),
            typeof(InstanceMergeView));

        private void DataGridPreviewMouseWheel(object sender, MouseWheelEventArgs eventArgs)
        {
            if (Scrollable)
            {
                return;
            }

            if (sender is DataGrid dataGrid)
            {
                var result = dataGrid.GetVisualParent<ScrollViewer>();
                if (result != null)
                {
                    // A Delta of zero falls into the else branch and scrolls down one line.
                    if (eventArgs.Delta > 0)
                    {
                        ScrollBar.LineUpCommand.Execute(null, result);
                    }
                    else
                    {
                        ScrollBar.LineDownCommand.Execute(null, result);
                    }
                }
            }

            // Marked handled even when no ScrollViewer is found, so the grid's own wheel scrolling
            // does not run while Scrollable is false.
            eventArgs.Handled = true;
        }
    }
}
