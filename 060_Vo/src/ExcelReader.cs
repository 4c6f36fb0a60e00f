/*
 * Reads an Excel workbook through one ExcelWrapperVO instance that every member forwards to. The
 * constructor only records the path. Start hands that path to the wrapper and launches Excel,
 * after which the row, range, sheet and merge queries act on what the wrapper has open, and Quit
 * shuts it down.
 */
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Vulcan;
using VulcanRTFuncs;

public class ExcelReader
{
	#region globals
	protected ExcelWrapperVO oWrapper;
	protected string cFileName;
	#endregion

	public ExcelReader(string cFileName)
	{
		#region globals
		this.cFileName = "";
		this.oWrapper = new ExcelWrapperVO();
		#endregion

		this.cFileName = cFileName;
	}

	public virtual int MaxRow
	{
		get
		{
			int result = this.oWrapper.GetUsedRows();
			return result;
		}
	}

	/// <summary>
	/// Reads the whole used width of one row, from column 1 through the wrapper's used-column
	/// count.
	/// </summary>
	public virtual Vulcan.__Array ReadRow(int nRow)
	{
		Vulcan.__Array result = this.oWrapper.ReadRow(nRow, 1, this.oWrapper.GetUsedCols());
		return result;
	}

	public virtual Vulcan.__Array ReadRow(int nRow, int nFromCol, int nToCol)
	{
		Vulcan.__Array result = this.oWrapper.ReadRow(nRow, nFromCol, nToCol);
		return result;
	}

	public virtual Vulcan.__Array Sheets
	{
		get
		{
			Vulcan.__Array result = this.oWrapper.Sheets;
			return result;
		}
	}

	public virtual bool IsCellsInRangeMerged(int nRow, int nFromCol, int nToCol)
	{
		bool result = this.oWrapper.IsCellsInRangeMerged(nRow, nFromCol, nToCol);
		return result;
	}

	public virtual string GetActiveSheet()
	{
		string result = this.oWrapper.GetActiveSheet();
		return result;
	}

	/// <summary>
	/// Returns true once the wrapper's Quit has returned.
	/// </summary>
	public virtual bool Quit()
	{
		this.oWrapper.Quit();
		bool result = true;
		return result;
	}

	public virtual Vulcan.__Array ReadRows(int nFromCol, int nFromRow, int nToCol, int nToRow)
	{
		Vulcan.__Array result = this.oWrapper.ReadRows(nFromCol, nFromRow, nToCol, nToRow);
		return result;
	}

	/// <summary>
	/// Takes rows only and fills in columns 1 to the used-column count. The four-argument overload
	/// orders its arguments column, row, column, row.
	/// </summary>
	public virtual Vulcan.__Array ReadRows(int nFromRow, int nToRow)
	{
		Vulcan.__Array result = this.oWrapper.ReadRows(1, nFromRow, this.oWrapper.GetUsedCols(), nToRow);
		return result;
	}

	public virtual bool SetActiveSheet(string cName)
	{
		bool result = this.oWrapper.SetActiveSheet(cName);
		return result;
	}

	/// <summary>
	/// Start excel and open the templated file
	/// </summary>
	/// <returns> </returns>
	public virtual bool Start()
	{
		bool result;
		// A path the wrapper rejects fails first. Only after that is an empty path reported, in a
		// localized error box. User control is switched off before Excel starts, and the result is
		// whatever TryStartExcel reports.
		if ((oWrapper.SetFilePathToOpen(cFileName, true) ? 0 : 1) != 0)
		{
			result = false;
		}
		else
		{
			if (Functions.Empty((__Usual)cFileName))
			{
				new Vulcan.VO.InfoBox(__Usual.op_Implicit((object)null), __Usual.op_Implicit((object)Language.GetLang("LANG_ERROR")), __Usual.op_Implicit((object)string.Format(Language.GetLang("LANG_UNABLE_TO_OPEN_TEMPLATE_FILE"), (object)cFileName))).Show();
				result = false;
			}
			else
			{
				this.oWrapper.AllowUserControl = false;
				result = this.oWrapper.TryStartExcel();
			}
		}

		return result;
	}


}
