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
			if (row == 0 || fromCol == 0 || toCol == 0)
			{
				return new object[0];
			}
			// Switches to the default culture for the COM calls and the finally block always
			// restores the user culture, even when an exception is thrown.
			UseDefaultCulture();
			try
			{
				worksheet = GetActiveSheet();
				string text = ColumnAddressFromNumber(fromCol) + row;
				string text2 = ColumnAddressFromNumber(toCol) + row;
				dynamic range = ((dynamic)worksheet).Range[text, text2];
				// A single-cell range returns a scalar Value rather than an object[,], so it is
				// wrapped separately.
				if (!(range.Value is object[,]))
				{
					return new object[] { CreateDynamicArrayOfValue(range.Value)[1, 1] };
				}
				object[,] val = (object[,])range.Value;
				object[] array = new object[val.GetLength(1)];
				for (int i = 0; i < array.Length; i++)
				{
					// Row index is fixed at 1 because the range spans one row; the 0-based output
					// slot i maps to 1-based column i + 1.
					object val2 = val[1, i + 1];
					if (val2 is string)
					{
						val2 = ((string)val2).Replace("\0", string.Empty);
					}
					array[i] = val2;
				}
				return array;
			}
			catch (COMException ex)
			{
				// A busy application is surfaced as ExcelBusyException so callers can retry; other
				// COM errors are rethrown unchanged.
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
				string text = ColumnAddressFromNumber(fromCol) + fromRow;
				string text2 = ColumnAddressFromNumber(toCol) + toRow;
				dynamic range = ((dynamic)worksheet).Range[text, text2];
				if (!(range.Value is object[,]))
				{
					return CreateDynamicArrayOfValue(range.Value);
				}
				object[,] val = (object[,])range.Value;
				// COM range arrays are 1-based, so loops run 1..GetLength inclusive; starting at 0
				// would throw IndexOutOfRange.
				for (int i = 1; i <= val.GetLength(0); i++)
				{
					for (int j = 1; j <= val.GetLength(1); j++)
					{
						object val2 = val[i, j];
						if (val2 is string)
						{
							val[i, j] = ((string)val2).Replace("\0", string.Empty);
						}
					}
				}
				return val;
			}
			catch (COMException ex)
			{
				if (ComHelper.IsBusyError(ex))
				{
					throw new ExcelBusyException(ex);
				}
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
			// Rejects negative and reversed bounds, which ReadMultipleRows does not check,
			// returning an empty table instead.
			if (fromCol <= 0 || fromRow <= 0 || toCol <= 0 || toRow <= 0 || fromCol > toCol || fromRow > toRow)
			{
				return dataTable;
			}
			object[,] val = ReadMultipleRows(fromCol, fromRow, toCol, toRow);
			for (int i = 1; i <= val.GetLength(0); i++)
			{
				List<CellData> list = new List<CellData>();
				for (int j = 1; j <= val.GetLength(1); j++)
				{
					object val2 = val[i, j];
					if (val2 is string)
					{
						val2 = ((string)val2).Replace("\0", string.Empty);
					}
					// Converts the 1-based offset back to an absolute column, e.g. fromCol 3, j 2
					// labels column 4.
					ColumnDefinition columnDefinition = new ColumnDefinition(ColumnAddressFromNumber(fromCol - 1 + j));
					CellData item = new CellData(val2, columnDefinition);
					list.Add(item);
				}
				DataRow dataRow = new DataRow(i, list);
				dataTable.AddRow(dataRow);
			}
			return dataTable;
		}
	}
}
