/*
 * Saveable page part that returns its columns as a string array.
 */
using Desktop.Common.ViewModels;

namespace SYVARO.ExcelExport.ViewModels
{
    public interface IPageSelect : ISaveable
    {
        string[] GetColumns();
    }
}
