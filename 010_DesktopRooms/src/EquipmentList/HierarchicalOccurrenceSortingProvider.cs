/*
 * Gives the grid a comparer that sorts occurrence view models hierarchically, for the chosen
 * column and direction.
 */
using System.Collections;
using System.ComponentModel;
using Frontend.Controls.WPF.GridListView;

namespace Desktop.Rooms.EquipmentList
{
    public class HierarchicalOccurrenceSortingProvider : ICustomSorterProvider
    {

        /// <summary>
        /// A new sorter is created on each call, so every column or direction change gets a fresh
        /// comparer.
        /// </summary>
        public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            return new HierarchicalViewModelSorter<IOccurrenceViewModel>(columnDefinition, direction);
        }
    }
}
