/*
 * Reads all report levels and saves a single report level through the persister.
 */
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System.Collections.Generic;

namespace Domain.Services.Reports
{
    public sealed class ReportLevelService : IReportLevelService
	{
        private readonly IDbItemBuilderFactory builderFactory;
		private readonly IDbItemPersister<ReportLevel> persister;

        public ReportLevelService(IDbItemBuilderFactory builderFactory, IDbItemPersister<ReportLevel> persister)
		{
            this.builderFactory = builderFactory;
			this.persister = persister;
		}

        public IEnumerable<ReportLevel> GetAllReportLevels()
		{
            // No filter or sort is applied, so levels come back in whatever order the item builder
            // yields.
            var reportLevels = builderFactory
                .Get<ReportLevel>()
                .Get();

            return reportLevels;
        }

        public bool Save(ReportLevel reportLevel)
        {
            // The null check runs before the persister is touched.
            reportLevel.ThrowIfNull(nameof(reportLevel));

            return persister.Save(reportLevel);
        }
    }
}
