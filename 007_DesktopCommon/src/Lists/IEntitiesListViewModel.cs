/*
 * List view model for EntitiesListView holding values of T, a selected value, a weak selection
 * event and a changed flag. ChangeList replaces the values, and its reset flag defaults to false.
 */
namespace Desktop.Common.Lists
{
	using System.Collections.Generic;
	using Frontend.WPF.ViewModel;
	using Infrastructure.Notification;

	public interface IEntitiesListViewModel<T> : IViewModelBase<EntitiesListView>, IViewModelBase
	{
		T SelectedValue { get; set; }
		IEnumerable<T> Values { get; }
		WeakEvent<T> SelectionChanged { get; set; }
		bool HasChanged { get; }
		void ChangeList(IEnumerable<T> newValues, bool reset = false);
	}
}
