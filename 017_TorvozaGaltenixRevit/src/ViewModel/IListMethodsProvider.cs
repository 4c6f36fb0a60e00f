namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// Declares the behavior of an object that is used to add an item to a list of items to place equipment
	/// </summary>
	public interface IListMethodsProvider
	{
		/// <summary>
		/// Inserts item relative to insertAfter, offset by relativePosition in the list.
		/// </summary>
		void AddItemToList(MVVM.ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition);

		/// <summary>
		/// Hide item and all its nested items
		/// </summary>
		void HideInnerItem(OccurrenceRowViewModel item);
	}
}
