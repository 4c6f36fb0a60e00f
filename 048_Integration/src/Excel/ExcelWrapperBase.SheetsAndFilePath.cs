/*
 * Selects, creates and validates the workbook targets this wrapper works on: the worksheet to
 * activate and the file path to open later. Sheet lookup runs under the default culture and
 * restores the user culture on every exit, turning COM failures into wrapper exceptions. The sheet
 * lookup and the open step share the worksheet and filePath fields with the rest of the class.
 */
using Torvoza.Galtenix.Language;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        private const int XlWorksheetType = -4167;

        public bool SetActiveSheet(string name)
        {
            UseDefaultCulture();
            try
            {
                var sheets = excelApp.Sheets;
                // Sheets.Item is 1-based, so index i maps to item i + 1; only sheets whose Type
                // equals XlWorksheetType can match.
                for (var i = 0; i < sheets.Count; i++)
                {
                    var sheet = sheets.Item[i + 1];
                    if (sheet != null && sheet.Type == XlWorksheetType && CompareSheetNames(sheet.Name, name))
                    {
                        worksheet = sheet;
                        sheet.Activate();
                        worksheet = sheet;
                        return true;
                    }
                }
                return false;
            }
            catch (COMException ex)
            {
                // A busy Excel gets its own exception type so callers can tell it from other COM
                // failures.
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_IN_EXCEL"), ex);
            }
            finally
            {
                UseUserCulture();
            }            
        }

        public void CreateAndActivateSheet(string sheetName)
        {
            if (String.IsNullOrWhiteSpace(sheetName))
            {
                return;
            }
            var targetSheet = GetTargetSheet(sheetName); 
            // Only a newly added sheet is named and activated; a blank name returns before any
            // lookup.
            if (targetSheet == null)
            {
                targetSheet = excelApp.Worksheets.Add();
                targetSheet.Name = ValidateSheetName(sheetName);
                targetSheet.Activate();
            }
        }

        public virtual bool SetFilePathToOpen(string newFilePath, bool readOnly)
        {
            // The read-only flag is stored even when validation below returns false.
            openReadOnly = readOnly;
            // A null or empty path skips the checks and is stored as is.
            if (!String.IsNullOrEmpty(newFilePath))
            {
                if (!File.Exists(newFilePath))
                {
                    return false;
                }

                string ext = Path.GetExtension(newFilePath);
                if (String.IsNullOrEmpty(ext))
                {
                    return false;
                }
                // Lowercasing makes "Book.XLSX" yield ".xlsx", which passes; ".xlsm" is rejected.
                ext = ext.ToLower();
                if (ext != ".xls" && ext != ".xlt" && ext != ".xlsx" && ext != ".xltx")
                {
                    return false;
                }
            }
            filePath = newFilePath;
            return true;
        }
    }
}
