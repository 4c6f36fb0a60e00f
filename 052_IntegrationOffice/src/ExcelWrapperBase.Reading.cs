/*
 * Reads cell values from the active worksheet for one row span or a rectangular block. Each read
 * builds letter-number addresses from 1-based column numbers and strips null characters from
 * strings. The culture is switched to the default during access and restored in finally. The
 * DataTable method builds on ReadMultipleRows and tags each cell with its sheet column.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Data;
using Languages;

namespace Integration.Office
{
	
	public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
	{
		public object[] ReadOneRow(int row, int fromCol, int toCol)
		{
			// A zero coordinate gives an empty array, but negative values are not checked here.
			if (row == 0 || fromCol == 0 || toCol == 0)
			{
				return new object[0];
			}
			UseDefaultCulture();
			try
			{
				worksheet = GetActiveSheet();
				string startString = ColumnAddressFromNumber(fromCol) + row;
				string endString = ColumnAddressFromNumber(toCol) + row;
				dynamic range = worksheet.Range[startString, endString];
				// A single-cell range returns a scalar instead of a 2D array, so it is wrapped and
				// its [1,1] element is taken.
				if (!(range.Value is object[,]))
				{
					return new object[] { CreateDynamicArrayOfValue(range.Value)[1, 1] };
				}
				object[,] data = (object[,])range.Value;
				object[] rowData = new object[data.GetLength(1)];
				for (int i = 0; i < rowData.Length; i++)
				{
					// Excel arrays are 1-based, so rowData[i] takes column i+1.
					object cellValue = data[1, i + 1];
					if (cellValue is string)
					{
						cellValue = ((string)cellValue).Replace("\0", string.Empty);
					}
					rowData[i] = cellValue;
				}
				return rowData;
			}
			catch (COMException ex)
			{
				if (ComHelper.IsBusyError(ex))
				{
					throw new ExcelBusyException(ex);
				}
				throw;
			}
			finally
			{
				UseUserCulture();
			}
		}
		
		public object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow)
		{
			if (fromCol == 0 || fromRow == 0 || toCol == 0 || toRow == 0)
			{
				return new object[0, 0];
			}
			UseDefaultCulture();
			try
			{
				worksheet = GetActiveSheet();
				string startString = ColumnAddressFromNumber(fromCol) + fromRow;
				string endString = ColumnAddressFromNumber(toCol) + toRow;
				dynamic range = worksheet.Range[startString, endString];
				if (!(range.Value is object[,]))
				{
					return CreateDynamicArrayOfValue(range.Value);
				}
				object[,] data = (object[,])range.Value;
				for (int i = 1; i <= data.GetLength(0); i++)
				{
					for (int j = 1; j <= data.GetLength(1); j++)
					{
						object cellValue = data[i, j];
						if (cellValue is string)
						{
							data[i, j] = ((string)cellValue).Replace("\0", string.Empty);
						}
					}
				}
				return data;
			}
			catch (COMException ex)
			{
				if (ComHelper.IsBusyError(ex))
				{
					throw new ExcelBusyException(ex);
				}
				// Any COM error other than a busy error is rethrown wrapped in
				// ExcelWrapperException.
				throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"), ex);
			}
			finally
			{
				UseUserCulture();
			}
		}
		
		public DataTable ReadMultipleRowsIntoDataTable(int fromCol, int fromRow, int toCol, int toRow)
		{
			DataTable dataTable = new DataTable();
			// This check is stricter than the one in ReadMultipleRows: negative or reversed bounds
			// give an empty table.
			if (fromCol <= 0 || fromRow <= 0 || toCol <= 0 || toRow <= 0 || fromCol > toCol || fromRow > toRow)
			{
				return dataTable;
			}
			object[,] data = ReadMultipleRows(fromCol, fromRow, toCol, toRow);
			for (int i = 1; i <= data.GetLength(0); i++)
			{
				List<CellData> rowCells = new List<CellData>();
				for (int j = 1; j <= data.GetLength(1); j++)
				{
					object cellValue = data[i, j];
					if (cellValue is string)
					{
						cellValue = ((string)cellValue).Replace("\0", string.Empty);
					}
					// This converts the block-relative column back to the sheet column. For
					// example, fromCol 3 and j 1 give column 3.
					ColumnDefinition columnDefinition = new ColumnDefinition(ColumnAddressFromNumber(fromCol - 1 + j));
					CellData cell = new CellData(cellValue, columnDefinition);
					rowCells.Add(cell);
				}
				// i is the row's position within the block, starting at 1, not its sheet row
				// number.
				DataRow dataRow = new DataRow(i, rowCells);
				dataTable.AddRow(dataRow);
			}
			return dataTable;
		}
	}
}
