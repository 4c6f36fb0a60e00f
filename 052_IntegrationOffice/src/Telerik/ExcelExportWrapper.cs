/*
 * Exports spreadsheet data through the Telerik document model and shows it in the associated
 * application. SetFilePathToOpen records an optional template path. StartExcel builds the writer
 * from that template imported as XLSX, or from an empty workbook. ShowExcel writes the writer's
 * workbook to a temporary file in the format chosen by CurrentTarget and launches it. The template
 * must be set before StartExcel, whose first successful call is final, and StartExcel must run
 * before ShowExcel.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Integration.Concepts;
using Infrastructure;
using Languages;
using Ninject;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.TextBased.Csv;
using Telerik.Windows.Documents.Spreadsheet.Model;

namespace Integration.Office.Telerik
{
    public class ExcelExportWrapper : ISpreadSheet
    {
        #region Export
        public ISpreadSheetWriter Writer { get; private set; }
        public SpreadSheetTarget CurrentTarget { get; set; }

        /// <summary>
        /// Stays null until SetFilePathToOpen is called; while null, StartExcel begins from a blank
        /// workbook.
        /// </summary>
        private string template = null;

        public void StartExcel()
        {
            if (Writer != null) return;

            if (template == null)
            {
                Writer = new TelerikSpreadsheetWriter();
                return;
            }

            // The template is parsed as XLSX whatever its extension, and the stream closes once
            // the import finishes.
            using (var stream = File.OpenRead(template))
            {
                var xlsxFormatProvider = new XlsxFormatProvider();
                Workbook workbook = xlsxFormatProvider.Import(stream);
                Writer = new TelerikSpreadsheetWriter(workbook);
            }
        }

        /// <summary>
        /// Saves excel to file and opens it up.
        /// </summary>
        public void ShowExcel()
        {
            IWorkbookFormatProvider provider;

            switch (CurrentTarget)
            {
                case SpreadSheetTarget.XLSX:
                    provider = new XlsxFormatProvider();
                    break;
                case SpreadSheetTarget.CSV:
                    provider = new CsvFormatProvider();
                    break;
                default:
                    // Only XLSX and CSV have a provider; any other target aborts before a file is
                    // written.
                    throw new ArgumentOutOfRangeException();
            }

            // The temp name takes the provider's first supported extension, so the program that
            // opens it matches the export format.
            var savePath = FileSystemHelper.GetTempFileName(provider.SupportedExtensions.First());

            using (var stream = new FileStream(savePath, FileMode.Create))
            {
                // The cast holds because StartExcel assigns nothing but a
                // TelerikSpreadsheetWriter.
                provider.Export(((TelerikSpreadsheetWriter) Writer).Workbook, stream);
            }

            try
            {
                // The path is handed to the shell's associated program; a Win32Exception, such as
                // one for a missing association, is rewrapped with a localized message.
                Process.Start(savePath);
            }
            catch (Win32Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_IN_EXCEL"), ex);
            }
        }

        #endregion

        public bool SetFilePathToOpen(string newFilePath, bool readOnly)
        {
            // The path is stored even when the file does not exist, so the return value is the
            // only signal to the caller.
            template = newFilePath;

            return File.Exists(newFilePath);
        }

        public void Dispose()
        {
            Writer?.Dispose();
        }
    }
}
