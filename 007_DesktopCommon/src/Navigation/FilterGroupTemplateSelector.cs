/*
 * Chooses the data template for each filter-group entry by the runtime type of its condition view
 * model: the dummy entry shows the add button and a relation multi-select condition shows the
 * multi-select dropdown.
 */
using System.Windows;
using System.Windows.Controls;

using Desktop.Common.Navigation.FilterConditionViewModels;

using Infrastructure.Helpers;

namespace Desktop.Common.Navigation
{
	public class FilterGroupTemplateSelector : DataTemplateSelector
	{
		public DataTemplate DropdownMenuTemplate { get; set; }
		public DataTemplate MultiSelectDropdownTemplate { get; set; }
		public DataTemplate AddButtonDataTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// An item not implementing IFilterConditionViewModel makes this cast throw; any other
			// condition type reaches the switch's default-fail case.
			var dummy = (IFilterConditionViewModel)item;
			return new SimpleTypeSwitch<DataTemplate>()
				.Case<DummyFilterConditionViewModel>(() => AddButtonDataTemplate)
				.Case<RelationMultiSelectFilterConditionViewModel>(() => MultiSelectDropdownTemplate)
				.CaseDefaultFail()
				.Switch(dummy.GetType(), nameof(SelectTemplate));
		}
	}
}
