/*
 * Saveable page part that supplies its filter in serialized form.
 */
using Desktop.Common.ViewModels;
using Domain.Services.Filter.Serialization;

namespace Desktop.Common.ExcelExport.ViewModels 
{
	public interface IPageWhere : ISaveable
	{
		SerializedFilter GetFilter();
	}
}
