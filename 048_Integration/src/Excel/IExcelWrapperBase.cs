/*
 * Shared settings and lifecycle for the Excel wrappers: write-only layout properties, file
 * opening, display, text filling and quitting.
 */
namespace Integration.Excel
{
    using System.Globalization;

    public interface IExcelWrapperBase
    {
        /// <summary>
        /// Write-only, like the three below.
        /// </summary>
        string DataStartCell { set; }

        int HeaderRowStart { set; }

        int OffsetRowStart { set; }

        int SheetNumber { set; }

        CultureInfo UserCulture { get; }

        int Version { get; }

        void CleanUpExcel();

        /// <summary>
        /// Same signature as in IExcelImport, so one public method satisfies both interfaces.
        /// </summary>
        bool SetFilePathToOpen(string newFilePath, bool readOnly);

        void Quit();

        void ShowExcel();

        void FillText(string text, int row, int fontSize);

        void FillText(string text, int row, int fontSize, bool bold);

        void FormatDynDataHeader(int column);

        bool IsCellsInRangeMerged(int row, int fromCol, int toCol);
    }
}
