/*
 * Creates column filter view models from filter attribute descriptors. It picks the model either
 * by attribute storage type or as a multi-select filter, which takes no storage type.
 */
namespace Desktop.Common.FilterConditions
{
	using System.Collections.Generic;
	using Domain.Services.FilterConditions;
	using Frontend.Controls.WPF.GridListView.ColumnFilters;

	public interface IColumnFilterViewModelFactory
	{
		IColumnFilterViewModel CreateFor(Infrastructure.AttributeStorageType storageType, IEnumerable<IFilterAttributeTypeDescriptor> descriptors);
		IColumnFilterViewModel CreateMultiSelectColumnFilterViewModel(IEnumerable<IFilterAttributeTypeDescriptor> descriptors);
	}
}
