/*
 * Relation value selection with a weak change event, the selected value and its text. Its setter
 * takes any object although SelectedValue is a string.
 */
namespace Desktop.Common.Filter.Views.ValueSelectors
{
    using Infrastructure.Notification;

	public interface IRelationValueSelectionViewModel
	{
		WeakEvent ValueChanged { get; set; }
		string SelectedTextValue { get; }
		string SelectedValue { get; }
		void SetSelectedValue(object value);
	}
}
