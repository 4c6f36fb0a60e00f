/*
 * Saveable page that returns its columns as a string array and signals column changes through a
 * WeakEvent.
 */
using Desktop.Common.ViewModels;
using Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public interface IPageSelect: ISaveable
    {
        WeakEvent ColumnsChanged { get; set; }

        string[] GetColumns();
    }
}
