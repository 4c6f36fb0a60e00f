/*
 * Starts Excel through COM, opens or creates a workbook, and later closes, quits and releases it.
 * StartExcel records the caller's thread culture, switches the thread to defaultCulture for the
 * COM calls, and restores the recorded culture in a finally block, so the derived culture hooks
 * must keep that pairing. Startup failures become ExcelWrapperException or ExcelBusyException.
 * QuitNoSave and Dispose both end in CleanUpExcel, even when the closing step throws.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        public void StartExcel()
        {
            // The culture must be stored before the switch, because UseUserCulture restores
            // exactly this value.
            this.SetUserCultureProperties(Thread.CurrentThread.CurrentCulture);

            this.UseDefaultCulture();

            try
            {
                if (!ComHelper.IsInstalled("Excel.Application"))
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
                }

                Type officeType = ComHelper.GetTypeFromProgID("Excel.Application");
                this.excelApp = Activator.CreateInstance(officeType);
                if (this.excelApp == null)
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
                }

                // When AllowUserControl is true, QuitNoSave later leaves this instance running.
                this.excelApp.UserControl = this.AllowUserControl;
                this.workbooks = this.excelApp.Workbooks;

                if (this.workbooks == null)
                {
                    throw new ExcelWrapperException("Unable to get Excel Workbooks");
                }

                object workbook;

                // An empty filePath gives a blank workbook. Otherwise openReadOnly opens the file
                // read-only, and if it is false, Workbooks.Add uses the file as a template for a
                // new workbook.
                if (string.IsNullOrEmpty(this.filePath))
                {
                    workbook = this.workbooks.Add();
                } else
                {
                    workbook = this.openReadOnly ? this.workbooks.Open(this.filePath, Missing.Value, true) : this.workbooks.Add(this.filePath);
                }
                


                if (workbook == null)
                {
                    throw new ExcelWrapperException("Unable to create an Excel Workbook");
                }

                // A negative sheetNumber leaves Excel's default active sheet unchanged.
                if (this.sheetNumber >= 0)
                {
                    this.SetActiveSheet(this.sheetNumber);
                }

                // The version string is parsed with the default culture's number format, so "16.0"
                // yields 16.0 whatever the user's decimal separator is.
                currentExcelVersion = double.Parse(excelApp.Version, defaultCulture.NumberFormat);
            }
            catch (COMException ex)
            {
                // This specific HResult maps to the generic start error with no inner exception.
                // Busy errors get their own exception type, and any other COM error is wrapped
                // with the original as the inner exception.
                if (ex.HResult == -2146959355)
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
                }
                else if (ComHelper.IsBusyError(ex))
                {
                    throw new ExcelBusyException(ex);
                }
                else
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"), ex);
                }
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        /// <summary>
        /// Returns a sheet name without the characters Excel forbids in sheet names, shortened to
        /// fit the 31-character limit. For example, "Q1/Q2: Sales" becomes "Q1-Q2- Sales".
        /// </summary>
        public string ValidateSheetName(string originalName)
        {
            if (string.IsNullOrEmpty(originalName))
            {
                return Language.GetLang("LANG_SHEET");
            }

            // Replace all occurrences of bad characters with a hypen.
            //// http://office.microsoft.com/en-us/excel-help/rules-for-naming-worksheets-HP005219630.aspx
            originalName = originalName.Replace(":", "-");
            originalName = originalName.Replace("\\", "-");
            originalName = originalName.Replace("/", "-");
            originalName = originalName.Replace("?", "-");
            originalName = originalName.Replace("*", "-");
            originalName = originalName.Replace("[", "-");
            originalName = originalName.Replace("]", "-");

            // Check for exceeding the character limit of 31.
            if (originalName.Length > 31)
            {
                // A name of 40 characters keeps its first 27 characters plus "...", giving 30
                // characters.
                originalName = originalName.Substring(0, 27) + "...";
            }

            return originalName;
        }

        public void Dispose()
        {
            Dispose(true);
        }


        /// <summary>
        /// Closes the spreadsheet and quits Excel without saving changes.
        /// </summary>
        internal void QuitNoSave()
        {
            try
            {
                // When the user controls Excel, nothing is closed, but CleanUpExcel still runs in
                // the finally block.
                if (!AllowUserControl)
                {
                    if (excelApp != null)
                    {
                        // Alerts are turned off so that closing an unsaved workbook does not show
                        // a save prompt.
                        excelApp.DisplayAlerts = false;

                        dynamic activeWorkbook = excelApp.ActiveWorkbook;

                        if (activeWorkbook != null)
                        {
                            activeWorkbook.Close();
                        }

                        excelApp.Quit();
                    }
                }
            }
            catch (COMException ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), ex);
            }
            finally
            {
                this.CleanUpExcel();
            }
        }

        protected virtual void SetUserCultureProperties(CultureInfo culture)
        {
            // The derived class may optionally keep track of interesting user culture settings
            this.userCulture = culture;
        }

        protected virtual void UseDefaultCulture()
        {
            Thread.CurrentThread.CurrentCulture = defaultCulture;
        }
        /// <summary>
        /// This restores the culture recorded by SetUserCultureProperties, so it is only meaningful
        /// after that call.
        /// </summary>
        protected virtual void UseUserCulture()
        {
            // Restore user settings
            Thread.CurrentThread.CurrentCulture = userCulture;
        }

        /// <summary>
        /// Close runs first. CleanUpExcel is in a finally block so the COM objects are released
        /// even if Close throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                this.Close();
            }
            finally
            {
                this.CleanUpExcel();
            }
        }

        /// <summary>
        /// Compares with the current culture, ignoring case, so "Sheet1" and "SHEET1" count as
        /// equal.
        /// </summary>
        private static bool CompareSheetNames(string name1, string name2)
        {
            return StringComparer.CurrentCultureIgnoreCase.Compare(name1, name2) == 0;
        }
    }
}
