/*
 * Starts Excel through COM and opens or creates the workbook that the other members work on,
 * storing the application, workbook collection and workbook in shared fields. StartExcel switches
 * the thread culture to the default culture for the start and restores the caller's culture
 * afterwards, even on failure. QuitNoSave and Dispose both end in CleanUpExcel, whether or not
 * closing Excel succeeded. The helpers make sheet names acceptable to Excel and mark string cells
 * as text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;

using Languages;



namespace Integration.Office
{
    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
    {       
        public void StartExcel()
        {
            // The caller's culture is saved before switching so that the finally block can put it
            // back.
            SetUserCultureProperties(Thread.CurrentThread.CurrentCulture);
            UseDefaultCulture();

            try
            {
                if (!ComHelper.IsInstalled("Excel.Application"))
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
                }

                Type excel = ComHelper.GetTypeFromProgID("Excel.Application");
                excelApp = Activator.CreateInstance(excel);

                if (excelApp == null)
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
                }

                excelApp.UserControl = AllowUserControl;
                workbooks = excelApp.Workbooks;

                if (workbooks == null)
                {
                    throw new ExcelWrapperException("Unable to get Excel Workbooks");
                }

                object currentWorkbook;
                // An empty path gives a new blank workbook, read-only mode opens the file with
                // Excel's ReadOnly argument set, and otherwise Add creates a new workbook based on
                // the file rather than opening it.
                if (string.IsNullOrEmpty(filePath))
                {
                    currentWorkbook = workbooks.Add();
                }
                else if (openReadOnly)
                {
                    currentWorkbook = workbooks.Open(filePath, Type.Missing, true);
                }
                else
                {
                    currentWorkbook = workbooks.Add(filePath);
                }

                if (currentWorkbook == null)
                {
                    throw new ExcelWrapperException("Unable to create an Excel Workbook");
                }

                workbook = currentWorkbook;

                // A negative sheetNumber leaves Excel's own active sheet in place.
                if (sheetNumber >= 0)
                {
                    SetActiveSheet(sheetNumber);
                }

                try
                {
                    // The version string is parsed with the default culture's number format, which
                    // is still active here; if it can't be parsed, ExcelVersion11 is assumed.
                    currentExcelVersion = double.Parse(excelApp.Version, defaultCulture.NumberFormat);
                }
                catch (FormatException)
                {
                    currentExcelVersion = ExcelVersion11;
                }
            }
            catch (COMException err)
            {
                // This HRESULT gets the plain start-error message without the inner exception.
                if (err.HResult == -2146959355)
                {
                    throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"));
                }

                // Busy errors get their own exception type so callers can tell them apart from a
                // failed start.
                if (ComHelper.IsBusyError(err))
                {
                    throw new ExcelBusyException(err);
                }

                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"), err);
            }
            finally
            {
                // Runs on success and on every exception, so the thread never keeps the default
                // culture.
                UseUserCulture();
            }
        }

        /// <summary>
        /// Returns the localized default name for null or empty input and replaces each of : \ / ?
        /// * [ ] with "-". Names over 31 characters are cut to 27 plus "..." (a 40-character name
        /// becomes 30 characters); a name of exactly 31 is kept.
        /// </summary>
        public string ValidateSheetName(string originalName)
        {
            if (string.IsNullOrEmpty(originalName))
            {
                return Language.GetLang("LANG_SHEET");
            }

            originalName = originalName.Replace(":", "-");
            originalName = originalName.Replace("\\", "-");
            originalName = originalName.Replace("/", "-");
            originalName = originalName.Replace("?", "-");
            originalName = originalName.Replace("*", "-");
            originalName = originalName.Replace("[", "-");
            originalName = originalName.Replace("]", "-");

            if (originalName.Length > 31)
            {
                originalName = originalName.Substring(0, 27) + "...";
            }

            return originalName;
        }

        public void Dispose()
        {
            Dispose(true);

            // Take yourself off the Finalization queue
            GC.SuppressFinalize(this);
        }

        public void AddQuery(string query)
        {
            // Every query is added under the fixed name "Query"; workbook must already be set by
            // StartExcel.
            workbook.Queries.Add("Query", query);
        }

        internal void QuitNoSave()
        {
            try
            {
                // When the user has control, or no application exists, Excel is left running, but
                // the finally block still runs CleanUpExcel.
                if (!AllowUserControl && excelApp != null)
                {
                    // Turning off alerts lets Close discard changes without a save prompt.
                    excelApp.DisplayAlerts = false;

                    object activeWorkbook = excelApp.ActiveWorkbook;
                    if (activeWorkbook != null)
                    {
                        ((dynamic)activeWorkbook).Close();
                    }
                    excelApp.Quit();
                }
            }
            catch (COMException err)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), err);
            }
            finally
            {
                CleanUpExcel();
            }
        }

        protected virtual void SetUserCultureProperties(CultureInfo culture)
        {
            userCulture = culture;
        }

        protected virtual void UseDefaultCulture()
        {
            Thread.CurrentThread.CurrentCulture = defaultCulture;
        }

        protected virtual void UseUserCulture()
        {
            Thread.CurrentThread.CurrentCulture = userCulture;
        }

        /// <summary>
        /// CleanUpExcel runs even if Close throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                Close();
            }
            finally
            {
                CleanUpExcel();
            }
        }

        /// <summary>
        /// True when the names match under current-culture, case-insensitive comparison.
        /// </summary>
        private static bool CompareSheetNames(string name1, string name2)
        {
            return StringComparer.CurrentCultureIgnoreCase.Compare(name1, name2) == 0;
        }

        /// <summary>
        /// columnFormats is indexed by column and needs at least as many entries as values has
        /// columns. A leading apostrophe makes Excel keep the text as entered, so "007" in a "C"
        /// column is written as "'007".
        /// </summary>
        private static void PrefixStringValues(object[,] values, string[] columnFormats)
        {
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    if (columnFormats[j] == "C" && values[i, j] is string && !string.IsNullOrEmpty((string)values[i, j]))
                    {
                        values[i, j] = "'" + values[i, j];
                    }
                }
            }
        }
    }
}
