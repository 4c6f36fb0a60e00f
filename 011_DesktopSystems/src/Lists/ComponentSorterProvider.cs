/*
 * Supplies the grid list view's column sorter by passing the chosen column and sort direction to a
 * HierarchicalViewModelSorter over component rows.
 */
using System.Collections;
using System.ComponentModel;
using Frontend.Controls.WPF.GridListView;

namespace Desktop.Systems.Lists
{
    public class ComponentSorterProvider : global::System.Windows.DependencyObject, ICustomSorterProvider
    {
        public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            // Rows are matched for sorting by ComponentViewModelComparer, which compares their
            // UniqueRowId strings.
            return new HierarchicalViewModelSorter<ComponentViewModel>(columnDefinition, direction, new ComponentViewModelComparer());
        }
    }
}
