/*
 * Stores, loads and copies the binary Excel template kept in the template_file column of
 * excel_export, addressed by the export's Id; GetTemplateFile hands the template to callers as a
 * temporary file path.
 */
using Infrastructure;
using Infrastructure.Data;

namespace Domain.Services.ExcelExports
{
    public class ExcelExportFileService : IExcelExportFileService
    {
        private readonly ISqlExecuter sqlExecuter;

        public ExcelExportFileService(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }

        public void SaveTemplateFile(ExcelExport export)
        {
            sqlExecuter.ExecuteNonQuery("UPDATE excel_export SET template_file = :data WHERE id = :id;", new ParamDictionary
            {
                { "data", export.Template }, 
                { "id", export.Id }
            });
        }

        public string GetTemplateFile(ExcelExport export)
        {
            // TemplateLoaded caches the lookup on the export object, so the column is queried at
            // most once per instance even when it holds null.
            if(!export.TemplateLoaded)
            {
                var template = sqlExecuter.ExecuteScalar<byte[]>("SELECT template_file FROM excel_export WHERE id = :template_file_id", new ParamDictionary { { "template_file_id", export.Id } });
                export.Template = template;
                export.TemplateLoaded = true;
            }
            // A missing template yields an empty string instead of a path, so callers must check
            // for it before opening the file.
            if (export.Template == null)
            {
                return string.Empty;
            }
            
            // Each call writes a new temporary file with the xls extension and returns its path;
            // nothing here deletes it.
            string excelTempFile = FileSystemHelper.GetTempFileName("xls");
            global::System.IO.File.WriteAllBytes(excelTempFile, export.Template);
            return excelTempFile;
        }

        public bool CopyTemplate(ExcelExport originalExport, ExcelExport newExport)
        {
            // The copy happens entirely in the database and leaves newExport.Template and
            // TemplateLoaded untouched.
            return sqlExecuter.ExecuteNonQuery("UPDATE excel_export SET template_file=(SELECT template_file FROM excel_export WHERE id = :old_id) WHERE id=:new_id", new ParamDictionary
                                                                                                                                       {
                                                                                                                                           {"old_id", originalExport.Id},
                                                                                                                                           {"new_id", newExport.Id}
                                                                                                                                       });
        }
    }
}
