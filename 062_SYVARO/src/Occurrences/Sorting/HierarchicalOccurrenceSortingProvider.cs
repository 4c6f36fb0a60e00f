/*
 * Gives the grid list view its comparer for occurrence rows. Each call builds a new
 * HierarchicalOccurrenceViewModelSorter for the chosen column and direction.
 */
using System.Collections;
using System.ComponentModel;
using Frontend.Controls.WPF.GridListView;

namespace SYVARO.Occurrences.Sorting
{
    using Frontend.WPF;

    public class HierarchicalOccurrenceSortingProvider :  ICustomSorterProvider
    {
        public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            return new HierarchicalOccurrenceViewModelSorter(columnDefinition, direction);
        }
    }
}
