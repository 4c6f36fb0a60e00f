using System;
using System.IO;
using Infrastructure.Extensions;

namespace Integration.Office
{
    // Wrapper für Excel
    // 1. Wrapperschicht für Excel
    // 2. Interface für das, was wir zum Importieren von Daten benötigen, so dass andere Implementationen, z.B. mit mock möglich sind.
    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
    {
        #region ISpreadSheet Implementation

        /// <summary>
        /// Set Sheet that should be read. No action if sheet does not exist.
        /// </summary>
        /// <returns><c>true</c>, if sheet exists</returns>
        public bool SetActiveSheet(string name)
        {
            const int xlWorksheet = -4167;
            // Excel's xlWorksheet type code, so chart sheets with a matching name are skipped.
            UseDefaultCulture();
            try
            {
                var sheetCollection = excelApp.Sheets;
                for (var i = 0; i < sheetCollection.Count; ++i)
                {
                    // COM collections are 1-based, so index i maps to Item[i + 1].
                    var ws = sheetCollection.Item[i + 1];
                    if (ws != null && ws.Type == xlWorksheet && CompareSheetNames(ws.Name, name))
                    {
                        this.worksheet = ws;
                        ws.Activate();
                        this.worksheet = ws;
                        return true;
                    }
                }
            }
            finally
            {
                UseUserCulture();
            }
            return false;
        }

        /// <summary>
        /// Create and Activate sheet.
        /// </summary>
        /// <param name="sheetName">If sheet exists it will be overwritten.</param>
        public void CreateAndActivateSheet(string sheetName)
        {
            // A blank or null name leaves the workbook unchanged.
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                return;
            }
            var targetSheet = GetTargetSheet(sheetName);
            // A sheet is added and activated only when no target sheet is found; otherwise the
            // existing sheet is activated and its content kept.
            if (targetSheet == null)
            {
                var workBooks = excelApp.Worksheets;
                var ws = workBooks.Add();
                // A rejected name surfaces as ExcelWrapperException, but the sheet already added
                // stays in the workbook.
                try { ws.Name = ValidateSheetName(sheetName); } catch (System.Runtime.InteropServices.COMException ex) { throw new ExcelWrapperException(ex.Message); }
                ws.Activate();
            }
            else
            {
                SetActiveSheet(sheetName);
            }
        }

        /// <summary>
        /// Must be called before loading or saving.
        /// </summary>
        /// <param name="newFilePath"></param>
        /// <param name="readOnly"></param>
        /// <returns><c>false</c>, if the file does not exist or has no supported extension</returns>
        public virtual bool SetFilePathToOpen(string newFilePath, bool readOnly)
        {
            // The read-only flag is stored even when validation below fails.
            openReadOnly = readOnly;
            // A null or empty path skips all checks and is accepted, clearing filePath.
            if (!string.IsNullOrEmpty(newFilePath))
            {
                if (!File.Exists(newFilePath))
                {
                    return false;
                }
                var extension = Path.GetExtension(newFilePath);
                if (string.IsNullOrEmpty(extension))
                {
                    return false;
                }
                // Lowercased so ".XLSX" passes the same check as ".xlsx".
                extension = extension.OrdinalToLower();
                if (extension != ".xls" && extension != ".xlt" && extension != ".xlsx" && extension != ".xltx" && extension != ".xlsm" && extension != ".xlsb")
                {
                    return false;
                }
            }
            // filePath changes only when validation succeeds.
            filePath = newFilePath;
            return true;
        }

        #endregion
    }
}
