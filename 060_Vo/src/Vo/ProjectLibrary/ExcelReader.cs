/*
 * Reads cell data from an Excel workbook through an ExcelWrapperVO instance that the constructor
 * creates and the object keeps for its lifetime. The constructor only records the file name. Start
 * must succeed before any read, because it passes the path to the wrapper, rejects an empty name,
 * turns off user control and launches Excel. The row-reading overloads that take no column range
 * read from column 1 through the wrapper's used-column count, and Quit ends the session.
 */
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ExcelReader
	{
		protected Torvoza.Galtenix.Library.ExcelWrapperVO oWrapper;
		protected string cFileName;

		public ExcelReader(string cFileName)
		{
			this.cFileName = "";
			this.oWrapper = new Torvoza.Galtenix.Library.ExcelWrapperVO(new __Usual[0]);
			this.cFileName = cFileName;
		}

		public virtual int MaxRow
		{
			get
			{
				return this.oWrapper.GetUsedRows();
			}
		}

		public virtual __Array Sheets
		{
			get
			{
				return this.oWrapper.Sheets;
			}
		}

		public virtual string GetActiveSheetName()
		{
			return this.oWrapper.GetActiveSheetName();
		}

		public virtual bool Quit()
		{
			this.oWrapper.Quit();
			return true;
		}

		public virtual bool IsCellsInRangeMerged(int nRow, int nFromCol, int nToCol)
		{
			return this.oWrapper.IsCellsInRangeMerged(nRow, nFromCol, nToCol);
		}

		public virtual __Array ReadRow(int nRow)
		{
			return this.oWrapper.ReadRow(nRow, 1, this.oWrapper.GetUsedColumns());
		}

		public virtual __Array ReadRow(int nRow, int nFromCol, int nToCol)
		{
			return this.oWrapper.ReadRow(nRow, nFromCol, nToCol);
		}

		/// <summary>
		/// Arguments are column-first (from-column, from-row, to-column, to-row), which differs
		/// from the row-first order of the two-argument overload below.
		/// </summary>
		public virtual __Array ReadRows(int nFromCol, int nFromRow, int nToCol, int nToRow)
		{
			return this.oWrapper.ReadRows(nFromCol, nFromRow, nToCol, nToRow);
		}

		public virtual __Array ReadRows(int nFromRow, int nToRow)
		{
			return this.oWrapper.ReadRows(1, nFromRow, this.oWrapper.GetUsedColumns(), nToRow);
		}

		public virtual bool SetActiveSheet(string cName)
		{
			return this.oWrapper.SetActiveSheet(cName);
		}

		public virtual bool Start()
		{
			// If the wrapper refuses the path, this returns false without a message; only the
			// empty-name case below shows a localized error box.
			if (!this.oWrapper.SetFilePathToOpen(this.cFileName, true))
			{
				return false;
			}
			if (RuntimeFunctions.Empty((__Usual) this.cFileName))
			{
				new InfoBox(new __Usual[] {__Usual._NIL, (__Usual) Languages.Language.GetLang("LANG_ERROR"), (__Usual) string.Format(Languages.Language.GetLang("LANG_UNABLE_TO_OPEN_TEMPLATE_FILE"), this.cFileName)}).Show();
				return false;
			}

			this.oWrapper.AllowUserControl = false;
			return this.oWrapper.TryStartExcel();
		}
	}
}
