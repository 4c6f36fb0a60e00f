/*
 * Gives the grid a comparer that sorts occurrence rows through HierarchicalViewModelSorter for the
 * chosen column and direction, creating a new comparer on each call.
 */
using Desktop.Rooms.EquipmentList;
using Frontend.Controls.WPF.GridListView;
using System.Collections;
using System.ComponentModel;
using System.Windows;

namespace Desktop.Rooms.TemplateOccurrences
{
	public class TemplateOccurrenceSorterProvider : DependencyObject, ICustomSorterProvider
	{
		public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
		{
			return new HierarchicalViewModelSorter<IOccurrenceViewModel>(columnDefinition, direction);
		}
	}
}
