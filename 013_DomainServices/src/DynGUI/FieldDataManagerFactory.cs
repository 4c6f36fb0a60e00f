/*
 * Returns a new ReportFieldDataManager on each call, so callers share no state.
 */
namespace Domain.Services.DynGUI
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Persistence;

    public class FieldDataManagerFactory : IFieldDataManagerFactory
    {
        #region Public Methods and Operators

        public IReportFieldDataManager GetReportFieldDataManager()
        {
            return new ReportFieldDataManager();
        }

        #endregion
    }
}
