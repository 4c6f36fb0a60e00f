/*
 * Declares reading all ExcelExportLevel records as a read-only collection, and saving or deleting
 * one with a bool result.
 */
namespace Domain.Services.Reports {
    using global::Domain;

    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IExcelExportLevelService {
        IReadOnlyCollection<ExcelExportLevel> GetAll();
        bool Save(ExcelExportLevel excelExportLevel);
        bool Delete(ExcelExportLevel excelExportLevel);
    }
}
