/*
 * Checks whether two cells in one worksheet row belong to the same merged area, and shuts down the
 * Excel instance the wrapper controls. Both methods use late-bound COM calls and turn a
 * COMException into a wrapper exception, reporting busy errors as ExcelBusyException. The merge
 * check uses the default culture for its COM calls and restores the user culture afterwards, even
 * on failure.
 */
using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    // This wrapper is designed for late binding.
    // LATE BINDING: all objects are defined as object and both properties and methods are accessed through reflection. 
    public partial class ExcelWrapperBase: IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        public virtual bool IsCellsInRangeMerged(int row, int fromCol, int toCol) {
            // A zero row or column returns false without calling Excel.
            if (row == 0 || fromCol == 0 || toCol == 0) 
                return false;

            this.UseDefaultCulture();
            try {
                this.worksheet = this.GetActiveSheet();
                // Each address is the column address followed by the row number, so both ranges
                // are single cells.
                var cellAddressFrom = ColumnAddressFromNumber(fromCol) + row;
                var cellAddressTo = ColumnAddressFromNumber(toCol) + row;
                var rangeFrom = this.worksheet.Range[cellAddressFrom, cellAddressFrom];
                var rangeFromMergeCells = rangeFrom.MergeCells;
                // A DBNull result counts as not merged, so the cast to bool only runs on a real
                // value.
                if (rangeFromMergeCells is DBNull || !(bool)rangeFromMergeCells)
                    return false;

                var rangeTo = this.worksheet.Range[cellAddressTo, cellAddressTo];
                var rangeToMergeCells = rangeTo.MergeCells; 
                if (rangeToMergeCells is DBNull || !(bool)rangeToMergeCells)
                    return false;

                // Both cells are merged here, and they share an area when their merge areas start
                // at the same column.
                return !(rangeFrom.MergeArea.Column != rangeTo.MergeArea.Column);
            } catch(COMException ex) {
                if (ComHelper.IsBusyError(ex))
                    throw new ExcelBusyException(ex);
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_IN_EXCEL"), ex);
            }
            finally {
                this.UseUserCulture();
            }
        }

        public virtual void Quit() {
            try {
                // Excel is left running when the user controls it.
                if (!this.AllowUserControl && (this.excelApp != null)) {
                    if (this.openReadOnly) {
                        // Alerts are turned off so closing the read-only workbook cannot raise a
                        // prompt that blocks Quit.
                        this.excelApp.DisplayAlerts = false;
                        var activeWorkbook = this.excelApp.ActiveWorkbook;
                        if (activeWorkbook != null)
                            activeWorkbook.Close();
                    }
                    this.excelApp.Quit();
                }
            } catch (COMException ex) {
                if (ComHelper.IsBusyError(ex))
                    throw new ExcelBusyException(ex);
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
            }
            finally {
                // Cleanup runs even when Quit throws or is skipped.
                this.CleanUpExcel();
            }
        }
        public void Close() {
            Quit();
        }
    }
}
