/*
 * List operations for occurrence rows: inserting a row relative to an anchor view model, and
 * hiding an inner row.
 */
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public interface IListMethodsProvider
	{
		/// <summary>
		/// Inserts the item at relativePosition counted from insertAfter.
		/// </summary>
		void AddItemToList( ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition );
		void HideInnerItem( OccurrenceRowViewModel item );
	}
}
