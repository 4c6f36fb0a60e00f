/*
 * Field data manager for a Report item. It adds the report's window cache, a get-or-create field
 * lookup and a setter for the report's flag cache.
 */
using Domain.DynGui;

namespace Domain.Services.DynGUI
{
    public interface IReportFieldDataManager : IFieldDataManager
    {
        Report Item { get; set; }
        WindowCache WindowCache { get; }
        IDynamicFieldData GetOrCreateField(FieldCache field);
        void SetFlagCacheForReport(FlagCache reportFlag);
    }
}
