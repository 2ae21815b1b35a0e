/*
 * Code-behind for the selection window. A header click becomes a sort request on the
 * ColumnTemplate stored in that header's Tag. Once the window source is initialized, minimize and
 * maximize are disabled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.BIM.Shared.Windows.MVVM.Extensions;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.Views
{
    public partial class ElementSelectionView
    {
        /// <summary>
        /// The last header and direction are remembered so that a repeated click on the same header
        /// toggles the order.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastListSortDirection;
        
        public ElementSelectionView()
        {
            InitializeComponent();
        }

        private void ListViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is GridViewColumnHeader clickedColumnHeader))
            {
                return;
            }

            // The padding header fills the space after the last column and is not a real column.
            if (clickedColumnHeader.Role == GridViewColumnHeaderRole.Padding)
            {
                return;
            }

            var column = clickedColumnHeader.Tag as ColumnTemplate;
            if (column == null)
            {
                return;
            }

            ListSortDirection listSortDirection;
            // Clicking the same header again flips the direction, so successive clicks give
            // Ascending, Descending, Ascending. A different header always starts Ascending.
            if (Equals(clickedColumnHeader, _lastHeaderClicked))
            {
                listSortDirection = _lastListSortDirection == ListSortDirection.Descending
                    ? ListSortDirection.Ascending
                    : ListSortDirection.Descending;
            }
            else
            {
                listSortDirection = ListSortDirection.Ascending;
            }

            column.RaiseOnColumnSort(listSortDirection);

            _lastHeaderClicked = clickedColumnHeader;
            _lastListSortDirection = listSortDirection;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            var windowHelper = new WindowHelper(this);
            windowHelper.DisableMinimizeMaximize();

            base.OnSourceInitialized(e);
        }
    }
    
}
