/*
 * Common Excel session controls: user culture and application version, file opening, and placement
 * settings for the data start cell, header row, offset row and sheet number. It also covers
 * showing, quitting and cleanup, plus dynamic-data header formatting and text rows.
 */
using System.Globalization;

namespace Integration.Office
{
    public interface IExcelWrapperBase
    {
        CultureInfo UserCulture { get; }
        int Version { get; }
        void CleanUpExcel();

        void SetDataStartCell(string cellId);
        void SetHeaderRowStart(int rowNumber);
        void SetOffsetRowStart(int rowNumber);
        void SetSheetNumber(int number);
        bool SetFilePathToOpen(string newFilePath, bool readOnly);

        void Quit();

        void ShowExcel();

        void FormatDynDataHeader(int column);

        bool IsCellsInRangeMerged(int row, int fromCol, int toCol);

        void FillText(string text, int row, int fontSize);
        void FillText(string text, int row, int fontSize, bool bold);
    }
}
