/*
 * Reads, saves and deletes ExcelExportLevel records by passing them straight to the injected item
 * builder and persister. No caching or extra checks sit in between. The bool results come
 * unchanged from the persister.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Extensions;

namespace Domain.Services.Reports
{
    public class ExcelExportLevelService : IExcelExportLevelService
    {
        private readonly IDbItemBuilder<ExcelExportLevel> dbItemBuilder;
        private readonly IDbItemPersister<ExcelExportLevel> persister;

        public ExcelExportLevelService(IDbItemBuilder<ExcelExportLevel> dbItemBuilder,
            IDbItemPersister<ExcelExportLevel> persister)
        {
            this.dbItemBuilder = dbItemBuilder;
            this.persister = persister;
        }

        public IReadOnlyCollection<ExcelExportLevel> GetAll()
        {
            return this.dbItemBuilder.Get().AsList();
        }

        public bool Save(ExcelExportLevel excelExportLevel)
        {
            // A null argument throws here before the persister is reached. Delete has no such
            // check.
            excelExportLevel.ThrowIfNull("excelExportLevel");

            return this.persister.Save(excelExportLevel);
        }

        public bool Delete(ExcelExportLevel excelExportLevel)
        {
            return this.persister.Delete(excelExportLevel);
        }
    }
}
