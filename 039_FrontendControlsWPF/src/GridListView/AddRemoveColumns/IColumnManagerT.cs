/*
 * Extends IColumnManager for one entity type: it hands out the entity's attribute data provider
 * and accepts a filter manager and object path registered after creation.
 */
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
	public interface IColumnManagerT<TEntityType> : IColumnManager where TEntityType : DbParametricItem
	{
		IAttributeDataProvider<TEntityType> GetAttributeDataProvider ();
		void RegisterColumnFilterManager (IColumnFilterManager<TEntityType> newFilterManager);
		void RegisterObjectPath (string objectPath);
	}
}
