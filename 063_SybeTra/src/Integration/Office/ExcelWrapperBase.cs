/*
 * Exposes an Excel automation API by forwarding to a dynamic object, Origin, which the constructor
 * obtains from Reflection.CallConstructor. Apart from ColumnAddressFromNumber, every public member
 * passes its arguments straight to the member of the same name on Origin and returns Origin's
 * result unchanged. Because Origin is dynamic, those calls are bound at run time, so a name or
 * signature mismatch fails only when the call is made. The protected culture methods do not use
 * Origin; they go through Reflection.CallMethod with the method name as a string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
namespace SybeTra.Integration.Office
{
	public class ExcelWrapperBase : ICSharpClassProxy, IExcelWrapperBaseForVulcan, IExcelWrapperBase, IDisposable
	{
		/// <summary>
		/// Origin is assigned only here, and every forwarding member relies on it; nothing checks
		/// it for null.
		/// </summary>
		public ExcelWrapperBase() => Origin = Reflection.CallConstructor<ExcelWrapperBase>(this);

		/// <summary>
		/// Declared dynamic, so the return values of the forwarding members are converted to their
		/// declared types at run time.
		/// </summary>
		public dynamic Origin { get; }

		public virtual CultureInfo UserCulture
		{
			get => Origin.UserCulture;
		}

		public virtual int Version
		{
			get => Origin.Version;
		}

		public bool AllowUserControl
		{
			get => Origin.AllowUserControl;
			set => Origin.AllowUserControl = value;
		}

		public int DataStartColumn
		{
			get => Origin.DataStartColumn;
			set => Origin.DataStartColumn = value;
		}

		public int OffsetColumnStart
		{
			get => Origin.OffsetColumnStart;
			set => Origin.OffsetColumnStart = value;
		}

		/// <summary>
		/// Converts a 1-based column number to letters in bijective base 26. For example, 28 gives
		/// "AB", 26 gives "Z" and 702 gives "ZZ". Zero or a negative number skips the loop and
		/// returns an empty string.
		/// </summary>
		public static string ColumnAddressFromNumber(int columnNumber)
		{
			int remaining = columnNumber;
			string result = string.Empty;
			while(remaining > 0)
			{
				// Subtracting 1 first makes 26 map to 'Z' rather than to a zero digit. For 28, (28
				// - 1) % 26 is 1, which gives 'B'.
				int letterIndex = (remaining - 1) % 26;
				// Each new letter is prepended because digits come out least significant first. 65
				// is the code of 'A'.
				result = Convert.ToChar(65 + letterIndex).ToString(CultureInfo.InvariantCulture) + result;
				// Integer division moves to the next digit. For 28, (28 - 1) / 26 is 1, which
				// gives 'A' on the next pass and then 0, ending the loop.
				remaining = (remaining - letterIndex) / 26;
			}
			return result;
		}

		public string[] SheetNames
		{
			get => Origin.SheetNames;
		}

		public bool IsStarted
		{
			get => Origin.IsStarted;
		}

		public virtual void CleanUpExcel()
		{
			Origin.CleanUpExcel();
		}

		public bool SheetExists(string sheetName)
		{
			return Origin.SheetExists(sheetName);
		}

		public void FillData(string sheetName, object[,] data, int startRow, int startColumn)
		{
			Origin.FillData(sheetName, data, startRow, startColumn);
		}

		public void FillData(object[,] data, int startRow)
		{
			Origin.FillData(data, startRow);
		}

		public void FillDown(int startRow, int noRows, int noCols)
		{
			Origin.FillDown(startRow, noRows, noCols);
		}

		public int FillHeader(string[,] headers)
		{
			return Origin.FillHeader(headers);
		}

		public int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex)
		{
			return Origin.FillHeader(headers, bold, italic, wrapText, rowHeight, borderColorIndex, interiorColorIndex);
		}

		public int FillHeader(string[,] headers, bool bold, bool italic, bool wrapText, int rowHeight, int borderColorIndex, int interiorColorIndex, int startRow, int startColumn, bool addAutoFilter)
		{
			return Origin.FillHeader(headers, bold, italic, wrapText, rowHeight, borderColorIndex, interiorColorIndex, startRow, startColumn, addAutoFilter);
		}

		public void FillText(string text)
		{
			Origin.FillText(text);
		}

		public void FillText(string text, int row)
		{
			Origin.FillText(text, row);
		}

		/// <summary>
		/// FillText, FillDown and the other virtual members can be overridden in a derived class,
		/// which replaces the forwarding for that call.
		/// </summary>
		public virtual void FillText(string text, int row, int fontSize)
		{
			Origin.FillText(text, row, fontSize);
		}

		public virtual void FillText(string text, int row, int fontSize, bool bold)
		{
			Origin.FillText(text, row, fontSize, bold);
		}

		public void FormatColorCells(string[] formats, object[,] data, int startRow, int startColumn)
		{
			Origin.FormatColorCells(formats, data, startRow, startColumn);
		}

		public virtual void FormatDynDataHeader(int column)
		{
			Origin.FormatDynDataHeader(column);
		}

		public virtual bool IsCellsInRangeMerged(int row, int fromCol, int toCol)
		{
			return Origin.IsCellsInRangeMerged(row, fromCol, toCol);
		}

		public IList<int> FindColumnsWithFormulas(string sheetName, int row, int startColumn, int numberOfColumns)
		{
			return Origin.FindColumnsWithFormulas(sheetName, row, startColumn, numberOfColumns);
		}

		public void FormatColumns(string[] formats, int startRow, int startColumn, int numberOfRows)
		{
			Origin.FormatColumns(formats, startRow, startColumn, numberOfRows);
		}

		public void SetDataStartCell(string cellId)
		{
			Origin.SetDataStartCell(cellId);
		}

		public void SetHeaderRowStart(int rowNumber)
		{
			Origin.SetHeaderRowStart(rowNumber);
		}

		public void SetOffsetRowStart(int rowNumber)
		{
			Origin.SetOffsetRowStart(rowNumber);
		}

		public void SetSheetNumber(int number)
		{
			Origin.SetSheetNumber(number);
		}

		public virtual bool SetFilePathToOpen(string newFilePath, bool readOnly)
		{
			return Origin.SetFilePathToOpen(newFilePath, readOnly);
		}

		public string GetActiveSheetName()
		{
			return Origin.GetActiveSheetName();
		}

		public int GetUsedColumns()
		{
			return Origin.GetUsedColumns();
		}

		public int GetUsedRows()
		{
			return Origin.GetUsedRows();
		}

		public void Close()
		{
			Origin.Close();
		}

		public virtual void Quit()
		{
			Origin.Quit();
		}

		public object[] ReadOneRow(int row, int fromCol, int toCol)
		{
			return Origin.ReadOneRow(row, fromCol, toCol);
		}

		public object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow)
		{
			return Origin.ReadMultipleRows(fromCol, fromRow, toCol, toRow);
		}

		public DataTable ReadMultipleRowsIntoDataTable(int fromCol, int fromRow, int toCol, int toRow)
		{
			return Origin.ReadMultipleRowsIntoDataTable(fromCol, fromRow, toCol, toRow);
		}

		public bool SetActiveSheet(string name)
		{
			return Origin.SetActiveSheet(name);
		}

		public void CreateAndActivateSheet(string sheetName)
		{
			Origin.CreateAndActivateSheet(sheetName);
		}

		public void StartExcel()
		{
			Origin.StartExcel();
		}

		public virtual void ShowExcel()
		{
			Origin.ShowExcel();
		}

		public string ValidateSheetName(string originalName)
		{
			return Origin.ValidateSheetName(originalName);
		}

		/// <summary>
		/// Only forwards to Origin.Dispose; this class releases nothing of its own and keeps its
		/// Origin reference afterwards.
		/// </summary>
		public void Dispose()
		{
			Origin.Dispose();
		}

		/// <summary>
		/// Invokes by the string "SetUserCultureProperties", so renaming the target method breaks
		/// this call at run time rather than at compile time.
		/// </summary>
		protected virtual void SetUserCultureProperties(CultureInfo culture)
		{
			Reflection.CallMethod<ExcelWrapperBase, CultureInfo>(this, culture, "SetUserCultureProperties");
		}

		/// <summary>
		/// Same string-based invocation as SetUserCultureProperties, without an argument.
		/// </summary>
		protected virtual void UseDefaultCulture()
		{
			Reflection.CallMethod<ExcelWrapperBase>(this, "UseDefaultCulture");
		}

		/// <summary>
		/// Same string-based invocation, using the name "UseUserCulture".
		/// </summary>
		protected virtual void UseUserCulture()
		{
			Reflection.CallMethod<ExcelWrapperBase>(this, "UseUserCulture");
		}
	}
}
