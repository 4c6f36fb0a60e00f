/*
 * Declares saving, reading (as a string) and copying of an ExcelExport's template file from one
 * export to another.
 */
namespace Domain.Services.ExcelExports {
    using global::Domain;

    public interface IExcelExportFileService {
        void SaveTemplateFile(ExcelExport export);
        string GetTemplateFile(ExcelExport export);
        bool CopyTemplate(ExcelExport originalExport, ExcelExport newExport);
    }
}
