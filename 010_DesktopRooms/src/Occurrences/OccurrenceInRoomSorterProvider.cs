using System.Collections;
using System.ComponentModel;
using System.Windows;
using Frontend.Controls.WPF.GridListView;

namespace Desktop.Rooms.Occurrences {
	/// <summary>
	/// Gives the grid a room-occurrence comparer for the chosen column and direction.
	/// </summary>
	public class OccurrenceInRoomSorterProvider : DependencyObject, ICustomSorterProvider {
		/// <summary>
		/// Must return the <see cref="IComparer"/> sorting items of the <see cref="IGridListView"/>.
		/// </summary>
		/// <param name="columnDefinition">The definition of the column to be sorted.</param>
		/// <param name="direction">The direction of the sorting.</param>
		public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction) {
			// A new comparer is made on every call, so nothing is kept between sorts.
			return new OccurrenceInRoomSorter(columnDefinition, direction);
		}
	}
}
