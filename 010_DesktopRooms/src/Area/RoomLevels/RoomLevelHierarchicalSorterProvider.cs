/*
 * Gives the grid a new RoomLevelHierarchicalSorter for each sort request, built from the chosen
 * column and direction, a reflection-based value extractor and the current Items. Items must be
 * set before sorting, because the sorter looks up parent rows there.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.ColumnValueExtractors;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class RoomLevelHierarchicalSorterProvider : DependencyObject, ICustomSorterProvider
    {
        public IEnumerable<RoomLevelRowViewModelBase> Items { get; set; }

        public System.Collections.IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            return new RoomLevelHierarchicalSorter(
                columnDefinition
                , direction
                , new ReflectionValueExtractor()
                , Items);
        }
    }
}
