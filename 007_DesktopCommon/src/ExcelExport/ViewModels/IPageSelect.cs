/*
 * Saveable page part that returns its selected columns.
 */
using Desktop.Common.ViewModels;

namespace Desktop.Common.ExcelExport.ViewModels 
{
	public interface IPageSelect : ISaveable
	{
		string[] GetColumns();
	}
}
