/*
 * Checks whether a row span of the active sheet lies in one merged area, and shuts down the Excel
 * instance. Both public methods catch COM errors, turn busy errors into ExcelBusyException and
 * rethrow the rest. IsCellsInRangeMerged switches to the default culture and restores the user
 * culture in its finally block. Quit ends with CleanUpExcel in every case, and Close simply
 * delegates to Quit.
 */
using Integration.Concepts;
using System;
using System.Runtime.InteropServices;


namespace Integration.Office
{
    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
    {
        /// <summary>
        /// Only the first and last cell of the span are read. Both must be merged, and their merge
        /// areas must begin in the same column; cells in between are never inspected.
        /// </summary>
        public virtual bool IsCellsInRangeMerged(int row, int fromCol, int toCol)
        {
            // A zero coordinate returns false before any culture switch or Excel call, so the
            // finally block is not reached.
            if (row == 0 || fromCol == 0 || toCol == 0)
            {
                return false;
            }

            UseDefaultCulture();

            try
            {

                worksheet = GetActiveSheet();

                var startCell = ColumnAddressFromNumber(fromCol) + row;

                var endCell = ColumnAddressFromNumber(toCol) + row;

                ///// Bereich auswählen, welcher überprüft werden soll

                dynamic range = worksheet.Range[startCell, startCell];

                /////// Merged Cells Werte ermitteln
                if (range.MergeCells is DBNull || !(bool)range.MergeCells)
                {
                    // A DBNull or false MergeCells value both count as not merged.
                    return false;
                }

                dynamic endRange = worksheet.Range[endCell, endCell];

                if (endRange.MergeCells is DBNull || !(bool)endRange.MergeCells)
                {
                    return false;
                }

                //// Wenn beide Zellen gemerged sind, überprüfen ob sie im selben merged Bereich liegen
                if (range.MergeArea.Column != endRange.MergeArea.Column)
                {
                    return false;
                }

                return true;
            }
            catch (COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }
                else
                {
                    throw; // unexpected exception
                }
            }
            finally
            {
                UseUserCulture();
            }

        }


        public virtual void Quit()
        {
            try
            {
                // When the user controls Excel, the instance keeps running, though CleanUpExcel
                // still runs in finally.
                if (!AllowUserControl)
                {
                    var app = excelApp;
                    if (app != null)
                    {
                        if (openReadOnly)
                        {
                            // Alerts are turned off so that closing the read-only active workbook
                            // raises no save prompt; other workbooks are not closed here.
                            app.DisplayAlerts = false;

                            var wk = app.ActiveWorkbook;

                            if (wk != null)
                            {
                                wk.Close();
                            }
                        }

                        app.Quit();
                    }
                }
            }
            catch (COMException ex)
            {
                if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }
                else
                {
                    throw; // unexpected exception
                }
            }
            finally
            {
                CleanUpExcel();
            }
        }

        /// <summary>
        /// Close is not virtual but calls the virtual Quit, so overrides of Quit also apply here.
        /// </summary>
        public void Close()
        {
            this.Quit();
        }
    }

}
