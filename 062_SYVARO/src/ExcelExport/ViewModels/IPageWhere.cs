/*
 * Saveable page part that supplies its filter as a SerializedFilter.
 */
using Desktop.Common.ViewModels;
using Domain.Services.Filter.Serialization;

namespace SYVARO.ExcelExport.ViewModels
{
    public interface IPageWhere : ISaveable
    {
        SerializedFilter GetFilter();
    }
}
