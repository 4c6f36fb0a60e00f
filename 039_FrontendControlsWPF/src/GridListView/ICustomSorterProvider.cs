/*
 * Supplies a comparer for sorting a grid column in the given direction.
 */
using System.Collections;
using Frontend.Controls.WPF.GridListView;

namespace Frontend.Controls.WPF.GridListView
{
	public interface ICustomSorterProvider
	{
		IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, System.ComponentModel.ListSortDirection direction);
	}
}
