/*
 * Carries the sort direction for a column as an immutable value, set once through the constructor.
 */
using System.ComponentModel;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates
{
    public sealed class ColumnTemplateSortEventArgs
    {
        public ColumnTemplateSortEventArgs(ListSortDirection sortDirection)
        {
            SortDirection = sortDirection;
        }

        public ListSortDirection SortDirection { get; }
    }
}
