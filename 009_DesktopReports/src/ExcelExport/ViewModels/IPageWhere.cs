/*
 * Saveable page that wraps a SimpleFilterViewModel, whose filter can be read out or replaced as a
 * SerializedFilter.
 */
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.ViewModels;
using Domain.Services.Filter.Serialization;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public interface IPageWhere : ISaveable
    {
        SimpleFilterViewModel Filter { get; }
        SerializedFilter GetFilter();
        void SetFilter(SerializedFilter filter);
    }
}
