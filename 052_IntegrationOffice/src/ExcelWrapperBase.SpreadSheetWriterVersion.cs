/*
 * Starts a COM-based spreadsheet writer for export and reads header rows for import. StartExcel
 * resolves the Excel COM type. It then reuses the workbook at CurrentPath, asks the user how to
 * continue when none opens, or goes straight to a fresh writer when ExportToNewWorkbook is set.
 * TryOpenWorkbook does the path and access checks for that reuse. PrepareColumnsFromWorksheet
 * turns a row of header cells into column definitions, and Dispose releases the writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Frontend.Controls.WPF.Helpers;
using Frontend.Infrastructure;
using Infrastructure;
using Integration.Concepts;
using MessageBox = Frontend.Controls.WPF.MessageBox;


namespace Integration.Office
{


    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
    {
        #region Export

        public ISpreadSheetWriter Writer { get; set; }

        public string CurrentWorksheet { get; set; } = "Sheet1";


        public bool ExportToNewWorkbook { get; set; } = false;


        public void StartExcel()
        {
            // Once a writer exists, repeated calls keep the first one and skip every prompt.
            if (Writer != null) return;

            Type officeType = Type.GetTypeFromProgID("Excel.Application");
            // A null type means the Excel ProgID is not registered for COM, so export cannot go
            // on.
            if (officeType == null)
                throw new ExcelWrapperException("Excel could not be found on your system. This application requires Excel.");

            if (!ExportToNewWorkbook)
            {
                var workbook = TryOpenWorkbook();
                if (workbook == null)
                {
                    var choice = MessageBox.ShowYesNoCancelQuestion(Languages.Language.GetLang("MSG_IMPORT_COULD_NOT_FIND_EXPORT_TARGET"));
                    // Cancel stops Excel and leaves Writer null, so callers must check Writer
                    // after this returns.
                    if (choice == System.Windows.MessageBoxResult.Cancel) { StopExcel(); return; }
                    if (choice == System.Windows.MessageBoxResult.Yes)
                        Writer = new SpreadSheetWriter(officeType, true);
                    else if (choice == System.Windows.MessageBoxResult.No)
                        Writer = new SpreadSheetWriter(officeType, false);
                }
                else
                {
                    Writer = new SpreadSheetWriter(officeType, workbook);
                }
            }
            else
            {
                Writer = new SpreadSheetWriter(officeType, false);
            }
        }


        private dynamic TryOpenWorkbook()
        {
            if (CurrentPath == null) return null;

            // Becomes true only when the user agrees to go on after the file could not be read.
            bool readOnly = false;
            var driveType = FileSystemHelper.GetDriveType(CurrentPath);
            // A path whose root does not resolve to a drive yields no workbook, which sends
            // StartExcel to its three-way question.
            if (driveType == DriveType.NoRootDirectory) return null;
            if (driveType == DriveType.CDRom || driveType == DriveType.Network)
            {
                try
                {
                    // Reading the whole file only probes access on CD or network drives; the
                    // content is thrown away.
                    using (StreamReader sr = new StreamReader(CurrentPath)) { var tmp = sr.ReadToEnd(); }
                }
                catch
                {
                    var answer = MessageBox.ShowYesNoQuestion(Languages.Language.GetLang("MSG_IMPORT_HAS_BAD_ACCESS_MODIFY_FILE"));
                    if (answer == System.Windows.MessageBoxResult.No) return null;
                    readOnly = true;
                }
            }

            // While Writer is null, the null-conditional skips the whole call, argument list
            // included, and yields null. Otherwise Workbooks.Open is invoked by reflection with
            // CurrentPath, a default second argument and the read-only flag.
            dynamic workbook = Writer?.Workbooks.GetType().InvokeMember("Open",
                BindingFlags.InvokeMethod, null, Writer.Workbooks, new object[] { CurrentPath, Type.Missing, readOnly });

            return workbook;
        }





        #endregion


        public int PrepareColumnsFromWorksheet(int row, int firstCol, int sheetNumber = 1)
        {
            List<WrapperColumnInfo> cols = new List<WrapperColumnInfo>();
            int i = 0;
            // The cell address is the letters from NumberToLetter followed by the row number.
            string colName = ExcelWrapperBase.NumberToLetter(firstCol) + row;
            while (true)
            {
                string val = this.GetColumn(sheetNumber, colName).ToString().Trim(); ;
                i++;

                // Scanning stops at the first blank or whitespace-only cell. For example, three
                // headers then an empty cell means four cells are read and three columns are
                // built.
                if (val == string.Empty) break;
                WrapperColumnInfo columnInfo = new WrapperColumnInfo();
                columnInfo.Name = val;
                colName = ExcelWrapperBase.NumberToLetter(firstCol + i) + row;
                cols.Add(columnInfo);
            }
            return PrepareColumns(cols) + 1;
        }

        public void Dispose()
        {
            // Disposing before StartExcel has made a writer does nothing.
            this.Writer?.Dispose();
        }
    }
}
