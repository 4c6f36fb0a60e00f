/*
 * Detail view model that edits one Excel column and raises Changed when it changes.
 */
using System;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Common.ExcelExport.ViewModels 
{
	public interface IDataSourceSelectDetailViewModel
	{
		event Action Changed;
        IExcelColumn Column { get; set; }
	}
}
