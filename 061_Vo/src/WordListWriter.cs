using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class WordListWriter : OfficeWriter
{
	protected WordWrapper oWW;

	public virtual void AppendHeader(string c, int nStyle)
	{
		oWW.AppendHeader(c, nStyle);
	}

	/// <summary>
	/// Fills the header and footer of the document with the generator information.
	/// </summary>
	public virtual void FillGeneratedInfo()
	{
		this.FillGeneratedInfo("", "");
	}

	/// <summary>
	/// Fills the header and footer of the document with the generator information.
	/// </summary>
	/// <remarks>
	/// Parameters: Name of the user and the text for the header.
	/// </remarks>
	public override void FillGeneratedInfo(string cName, string cConstructorName)
	{
		string cHeaderInfo;
		string cSubHeaderInfo;

		// Once filled, later calls do nothing, so the first call's name and header text win.
		if (this.lGeneratedInfoFilled)
		{
			return;
		}

		// Das wird mit angezeigt, wenn jemand nachfragt woher denn der Text in den FOOTERN kommt
		cHeaderInfo = cConstructorName;
		cSubHeaderInfo = Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATED_BY_GALTENIX");

		if (!VulcanRTFuncs.Functions.Empty(cName))
		{
			// With cName "Smith" the footer reads as the generated text, ".", the "by" text,
			// "Smith", a space, then the time.
			cSubHeaderInfo += "." + Torvoza.Galtenix.Language.Language.GetLang("LANG_BY") + cName + " ";
		}

		// The long date and time pattern "f" in the current thread culture.
		cSubHeaderInfo += System.DateTime.Now.ToString("f", System.Threading.Thread.CurrentThread.CurrentCulture);

		oWW.FillHeaderFooter(cHeaderInfo, cSubHeaderInfo);

		this.lGeneratedInfoFilled = true;
	}

	public virtual void WriteListWindow(ListWindowCommon oListWindowIn)
	{
		uint nCnt1, nCnt2, nArraySize, nItemCnt;
		Vulcan.VO.ListViewItem o;
		FastSortListView n;
		Vulcan.__Array aColumnOrder, aHeader, aFields;
		string cHeaderLine = "";
		Vulcan.VO.ListViewColumn u;

		if (this.oWW == null)
		{
			throw new ApplicationException("Unable to write to word - empty writer");
		}

		this.oWW.AppendProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_FILLING_TEXT"));

		n = oListWindowIn.ListView;
		aFields = new Vulcan.__Array(new Vulcan.__Usual[0]);
		aHeader = new Vulcan.__Array(new Vulcan.__Usual[0]);
		aColumnOrder = (Vulcan.__Array)n.ColumnOrderArray;

		nArraySize = VulcanRTFuncs.Functions.ALen(aColumnOrder);
		for (nCnt1 = 1; nCnt1 <= nArraySize; nCnt1++)
		{
			// The column order array holds columns in display order, so the exported column order
			// matches the screen.
			u = (Vulcan.VO.ListViewColumn)Vulcan.__Usual.ToObject(n.GetColumn(aColumnOrder.__GetElement((int)nCnt1 - 1)));

			// Columns without a caption are left out of both the header and the rows.
			if (!VulcanRTFuncs.Functions.Empty(u.Caption))
			{
				VulcanRTFuncs.Functions.AAdd(aFields, aColumnOrder.__GetElement((int)nCnt1 - 1));
				VulcanRTFuncs.Functions.AAdd(aHeader, u.Caption);

				if (VulcanRTFuncs.Functions.ALen(aHeader) > 1)
				{
					cHeaderLine = cHeaderLine + "\t";
				}

				cHeaderLine = (string)((Vulcan.__Usual)cHeaderLine + u.Caption);
			}
		}

		// When no column has a caption, nothing is written and no table is made.
		if (VulcanRTFuncs.Functions.ALen(aHeader) == 0)
		{
			return;
		}

		// Und nun den Header ausgeben
		oWW.AddParagraphToRange(cHeaderLine);

		nArraySize = VulcanRTFuncs.Functions.ALen(aFields);
		nItemCnt = (uint)n.ItemCount;

		// Sixty or more fields are refused before any rows are written; only the header paragraph
		// is already in the range.
		if (nArraySize >= 60)
		{
			// Just to make sure we aren't going too far
			throw new ArgumentException(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_TOO_MANY_FIELDS_SELECTED_FOR_WORD_EXPORT"), nArraySize));
		}

		for (nCnt1 = 1; nCnt1 <= nItemCnt; nCnt1++)
		{
			cHeaderLine = "";
			// A null item is skipped with no row written for it.
			o = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(n.GetItemAttributes(nCnt1));
			// Ist nicht markiert - also weitergehen
			if (o == null)
			{
				continue;
			}

			// Cells are joined by tabs so RangeToTable can split them on the same separator.
			for (nCnt2 = 1; nCnt2 <= nArraySize; nCnt2++)
			{
				if (nCnt2 > 1)
				{
					cHeaderLine += "\t";
				}

				cHeaderLine = (string)((Vulcan.__Usual)cHeaderLine + o.GetText(aFields.__GetElement((int)nCnt2 - 1)));
			}

			oWW.AddParagraphToRange(cHeaderLine);
		}

		oWW.AppendProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATING_TABLE"));

		try
		{
			// The whole range, header included, becomes a table by splitting on tabs.
			oWW.RangeToTable("\t", 16, true);
		}
		catch (COMException x)
		{
			// The progress dialog is closed and the Word references are dropped before the COM
			// error is thrown again.
			oWW.CleanUp();
			throw x;
		}
	}

	public virtual bool DrawAsTable
	{
		set
		{
			this.lDrawAsTable = value;
		}
	}

	protected bool lDrawAsTable = false;

	/// <summary>
	/// I show the complete report and do a cleanup
	/// </summary>
	public override void Show()
	{
		if (oWW != null)
		{
			oWW.AppendProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_ENDING"));

			oWW.Show();
			// CleanUp runs after Show, so Word stays visible while only this object's references
			// are dropped.
			oWW.CleanUp();
		}
	}

	/// <summary>
	/// I launch Word and create the Skeleton of the report
	/// </summary>
	public override bool Start()
	{
		bool lError = false;

		oWW = new WordWrapper();

		// When Word fails to start, no range is set, and writing calls on oRange would fail.
		if (oWW.Start())
		{
			oWW.BeginRange();
		}
		else
		{
			// if something went wrong, mark that we are not going to print anything
			lError = true;
		}

		return !lError;
	}
}
