/*
 * Defines two contracts for driving an Excel workbook. The base one opens a file, picks a sheet
 * and the header, offset and data start points, writes text and checks merged cells. The extended
 * one adds starting Excel, sheet lookup and creation, bulk reads and writes of two-dimensional
 * arrays, headers and column formatting, and disposal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace SybeTra.Integration.Office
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

        void FillText(string text, int row, int fontSize);
        void FillText(string text, int row, int fontSize, bool bold);

        void FormatDynDataHeader(int column);

        bool IsCellsInRangeMerged(int row, int fromCol, int toCol);
    }

    /// <summary>
    /// Inherits IDisposable, so implementations can be placed in a using block, unlike the base
    /// interface.
    /// </summary>
    public interface IExcelWrapperBaseForVulcan : IExcelWrapperBase, IDisposable
    {
        bool AllowUserControl { get; set; }
        int DataStartColumn { get; set; }
        int OffsetColumnStart { get; set; }
        string[] SheetNames { get; }
        bool IsStarted { get; }

        bool SheetExists(string sheetName);

        /// <summary>
        /// Only this overload names a target sheet; the two-argument one takes just a start row and
        /// no start column.
        /// </summary>
        void FillData(string sheetName, object[,] data, int startRow, int startColumn);
        void FillData(object[,] data, int startRow);
        void FillDown(int startRow, int noRows, int noCols);
        int FillHeader(string[,] headers);
        int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex);
        /// <summary>
        /// The longest FillHeader overload adds a start cell and an autofilter flag. The shorter
        /// overloads take fewer styling settings.
        /// </summary>
        int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter);

        /// <summary>
        /// These single-text overloads join the two FillText overloads on the base interface that
        /// take a row and a font size.
        /// </summary>
        void FillText(string text);
        void FillText(string text, int row);

        void FormatColorCells(string[] formats, object[,] data, int startRow, int startColumn);
        IList<int> FindColumnsWithFormulas(string sheetName, int row, int startColumn, int numberOfColumns);
        void FormatColumns(string[] formats, int startRow, int startColumn, int numberOfRows);

        string GetActiveSheetName();
        int GetUsedColumns();
        int GetUsedRows();

        void Close();

        object[] ReadOneRow(int row, int fromCol, int toCol);
        /// <summary>
        /// Column comes before row here, for example (1, 5, 3, 9), while ReadOneRow takes the row
        /// first. Callers must keep this order.
        /// </summary>
        object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow);
        DataTable ReadMultipleRowsIntoDataTable(int fromCol, int fromRow, int toCol, int toRow);

        bool SetActiveSheet(string name);
        void CreateAndActivateSheet(string sheetName);

        void StartExcel();
        string ValidateSheetName(string originalName);
    }
}
