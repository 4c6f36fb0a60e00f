/*
 * Factory contract that hands out the field data manager used for reports.
 */
namespace Domain.Services.DynGUI
{
    public interface IFieldDataManagerFactory
    {
        IReportFieldDataManager GetReportFieldDataManager();
    }
}
