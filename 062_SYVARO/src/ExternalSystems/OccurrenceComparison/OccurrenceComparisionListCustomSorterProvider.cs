/*
 * Supplies the grid list view with an OccurrenceComparisonSorter for the column and direction
 * being sorted, returned to the caller as a non-generic IComparer.
 */
using System.Collections;
using System.ComponentModel;
using Frontend.Controls.WPF.GridListView;
using Desktop.Common.Occurrences.ExternalComparison;

namespace SYVARO.ExternalSystems.OccurrenceComparison
{
    public class OccurrenceComparisionListCustomSorterProvider : ICustomSorterProvider
    {
        public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            return new OccurrenceComparisonSorter(columnDefinition, direction);
        }
    }
}
