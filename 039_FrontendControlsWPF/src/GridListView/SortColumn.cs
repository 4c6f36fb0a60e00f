/*
 * Pairs a column definition with the direction it is sorted in.
 */
using System.ComponentModel;

namespace Frontend.Controls.WPF.GridListView
{
    public class SortColumn
    {
        public IGridListViewColumnDefinition Definition { get; set; }
        public ListSortDirection Direction { get; set; }
    }
}
