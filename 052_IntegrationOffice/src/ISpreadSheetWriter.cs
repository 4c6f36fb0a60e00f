/*
 * Writes export output: it checks for or creates sheets, writes header grids and object data
 * arrays at given rows and columns, applies column and colour formats, finds formula columns and
 * adds text rows. Both FillHeader overloads return an int.
 */
using System;
using System.Collections.Generic;

namespace Integration.Office
{
    public interface ISpreadSheetWriter : IDisposable
    {
        bool SheetExists(string sheetName);
        void CreateAndActivateSheet(string sheetName);
        int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter);
        void FillData(string sheetName, object[,] data, int startRow, int startColumn);
        void FormatColorCells(string[] formats, object[,] data, int startRow, int startColumn);
        /// <summary>
        /// Returns column indexes found among numberOfColumns columns, starting at startColumn, in
        /// one row of the named sheet.
        /// </summary>
        IList<int> FindColumnsWithFormulas(string sheetName, int row, int startColumn, int numberOfColumns);

        void FillData(object[,] data, int startRow);
        int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex);

        void FormatColumns(string[] formats, int startRow, int startColumn, int numberOfRows);

        void FillText(string text, int row, int fontSize);
        void FillText(string text, int row, int fontSize, bool bold);
    }
}
