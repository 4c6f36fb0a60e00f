/*
 * Moves tender article data between the database and Excel workbooks. ExportTenderArticles
 * optionally takes a template the user picks, writes a tender block at row 3 and a column header
 * row at row 5, then writes one row per article of the tender with the supplier columns left
 * blank. ImportOfferedArticles reads such a sheet back from row 6 down. For each row it resolves
 * the article number within the offer's tender and saves an offered article, or an alternative to
 * one, for the offer's supplier, logging per-row problems for display at the end. A second class
 * lists supplier and contact details for each offer on a tender. Both classes read the database
 * connection from oProject.
 */
using System;
using System.Runtime.InteropServices;
using VO = Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vo.ProjectLibrary;
using Infrastructure.Preferences;
using Integration.Excel;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PurchaseExcelExportImportManager
{
	/// <summary>
	/// Supplies the database connection and the user preference service to both methods; set from
	/// the first constructor argument.
	/// </summary>
	protected Project oProject;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
	public PurchaseExcelExportImportManager(params __Usual[] args)
	{
		__Usual uProject = default(__Usual);
		// Arguments are optional; with none, uProject keeps its default value before the cast.
		if (args != null && args.Length > 0)
		{
			uProject = args[0];
		}
		oProject = (Project)__Usual.ToObject(uProject);
	}

	public virtual bool ExportTenderArticles(Tender oTender)
	{
		string cFileName = "";
		ExcelWriter oListWin;
		VO.OpenDialog oOpenDialog;
		VO.TextBox oTextBox;
		int iRes;
		string cCurrency;
		string cQuery;
		SQLQuery myQuery;

		if (oTender == null)
		{
			((VO.TextBox)new VO.ErrorBox(__Usual._NIL, "Empty tender - unable to generate sheet")).Show();
			return false;
		}

		// The result is compared with 2 and 6 below. 2 ends the export and reports true, 6 opens a
		// template picker, and any other value leaves cFileName empty.
		oTextBox = new VO.TextBox(__Usual._NIL, Language.GetLang("LANG_USE_OF_TEMPLATE"), Language.GetLang("LANG_USE_OF_TEMPLATE_DESC"), 3);
		iRes = (int)oTextBox.Show();

		if (iRes == 2)
		{
			return true;
		}
		else if (iRes == 6)
		{
			// Whatever the picker leaves in FileName becomes the template path, which may be empty
			// if the user picks nothing.
			oOpenDialog = new VO.OpenDialog(__Usual._NIL, "");
			((VO.StandardFileDialog)oOpenDialog).SetStyle(512u, false);
			((VO.StandardFileDialog)oOpenDialog).SetStyle(16u, false);
			((VO.StandardFileDialog)oOpenDialog).SetStyle(8388608u, true);
			((VO.StandardFileDialog)oOpenDialog).SetFilter(new __Array(new __Usual[] { "*.XLT;*.XLS;*.XLSX" }), new __Array(new __Usual[] { Language.GetLang("LANG_MS_EXCEL_FILE_OR_TEMPLATE") }), 1);
			((VO.StandardFileDialog)oOpenDialog).Show(3);
			cFileName = (string)((VO.StandardFileDialog)oOpenDialog).FileName;
		}

		// UsingTemplate, read later, selects between the two ways of filling the sheet.
		oListWin = new ExcelWriter(cFileName);
		if (!((ExcelListWriter)oListWin).Start())
		{
			return false;
		}

		// Bound as the first query parameter, so every article row ends with this currency under
		// the LANG_CURRENCY header.
		cCurrency = ((IUserPreferenceService)((ProjectBase)oProject).AppData).GetPreferenceValue("default-currency");

		// The select list has twelve columns to match the twelve headers in aTender: five article
		// values, six empty strings for the supplier to fill in, and the bound currency. Rows are
		// grouped per article, so occurrences of one article with quantities 3 and 4 produce a
		// single row with quantity 7.
		cQuery = "SELECT a.article_func_no, ta.name, a.bim_id, sum(toc.quantity) AS quantity, sum(toc.quantity_option) AS quantity_option, '','','','','','',? " +
				 "FROM tender_occurrence toc " +
				 "JOIN purchase_occurrence p ON (toc.tender_id = p.article_tender_id AND toc.occurrence_id = p.occurrence_id),  " +
				 "\tarticle a, tender_article ta  " +
				 "WHERE toc.tender_id=? " +
				 "AND toc.tender_id=p.article_tender_id " +
				 "AND a.article_id=p.article_id " +
				 "AND p.article_id = ta.article_id  " +
				 "\tAND p.article_tender_id = ta.tender_id  " +
				 "GROUP BY a.article_id, a.article_func_no, ta.name, a.bim_id " +
				 "ORDER BY a.article_func_no";
		// Parameter order follows the placeholders: currency in the select list first, tender ID
		// in the WHERE clause second.
		myQuery = new SQLQuery(((ProjectBase)oProject).Connection, cQuery, new __Array(new __Usual[] { cCurrency, ((DBRecord)oTender).ID }), false);

		// On a failed query the writer is still shown before false is returned.
		if (!((CSQLQuery)myQuery).Success)
		{
			((CSQLQuery)myQuery).Close();
			((ExcelListWriter)oListWin).Show();
			return false;
		}

		((ExcelListWriter)oListWin).ExcelWrapper.HeaderRowStart = 1;
		((ExcelListWriter)oListWin).StartColumn = 2u;
		((ExcelListWriter)oListWin).StartRow = 3u;

		// A single row. The apostrophe before the tender number makes Excel store that cell as
		// text rather than as a number.
		__Array aHeader = new __Array(new __Usual[] {
			new __Array(new __Usual[] {
				Language.GetLang("LANG_TENDER") + ":",
				((DBRecord)oTender).Name,
				"'" + oTender.No })
		});
		// The column order here must stay in step with the query's select list and with the cell
		// positions the import reads.
		__Array aTender = new __Array(new __Usual[] {
			new __Array(new __Usual[] {
				Language.GetLang("LANG_ARTICLE_NO"),
				Language.GetLang("LANG_ARTICLE_NAME") + ":",
				Language.GetLang("LANG_BIM_ID"),
				Language.GetLang("LANG_QUANTITY"),
				Language.GetLang("LANG_QUANTITY_OPTION"),
				Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"),
				Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"),
				Language.GetLang("LANG_MODEL"),
				Language.GetLang("LANG_MANUFACTURE"),
				Language.GetLang("LANG_COMMENT"),
				Language.GetLang("LANG_UNIT_PRICE"),
				Language.GetLang("LANG_CURRENCY") })
		});

		try
		{
			// Both paths write the tender block at row 3, then move StartRow to 5 for the column
			// headers. With a template the values go in as plain data; without one FillHeader
			// formats them. The import starts reading data at row 6, so moving these rows means
			// changing that loop too.
			if (((ExcelListWriter)oListWin).UsingTemplate)
			{
				((ExcelListWriter)oListWin).FillData(aHeader);
				((ExcelListWriter)oListWin).StartRow = 5u;
				((ExcelListWriter)oListWin).FillData(aTender);
			}
			else
			{
				((ExcelListWriter)oListWin).FillHeader(aHeader, true, true, true, 15u, 1u, 2u, false);
				((ExcelListWriter)oListWin).StartRow = 5u;
				((ExcelListWriter)oListWin).FillHeader(aTender, true, true, true, 15u, 1u, 15u, false);
			}

			((ExcelListWriter)oListWin).WriteQueryResult(myQuery, ((ExcelListWriter)oListWin).UsingTemplate);
			oListWin.FillGeneratedInfo(oProject);
		}
		catch (Integration.Office.ExcelWrapperException oErr)
		{
			((VO.TextBox)new VO.ErrorBox(__Usual._NIL, oErr.Message)).Show();
			((CSQLQuery)myQuery).Close();
			// Closes the query before returning, unlike the COMException branch below.
			return false;
		}
		catch (COMException)
		{
			Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), (VO.Window)null);
			return false;
		}

		((CSQLQuery)myQuery).Close();
		((ExcelListWriter)oListWin).Show();

		// Reached only after the query is closed and the workbook shown.
		return true;
	}

	/// <summary>
	/// An empty cFileName makes the method ask the user for a file. It returns true when the user
	/// picks none, and false when the reader cannot start, a lookup query fails or a row read comes
	/// back empty.
	/// </summary>
	public virtual bool ImportOfferedArticles(Offer oOffer, string cFileName)
	{
		VO.OpenDialog oOpenDialog;
		ExcelReader oExcelReader;
		__Array aRow;
		// Cleared when a row has no content from its second cell onward, or when a lookup query
		// fails.
		bool lMoreFilesToGo = true;
		// Incremented before each read, so the first row read is row 6.
		uint iRow = 5u;
		// Holds the last article resolved. A row without an article number and with no oRef builds
		// its offered article from it.
		TenderArticle oArticle = null;
		string cUsersCurrency;
		// Collects one line per problem row; shown after the loop if anything was added.
		string cSQLErrorLog = "";
		string cFuncNo = "";
		bool lSuccess = true;
		OfferedArticle oOfferedArticle;

		if (oOffer == null)
		{
			((VO.TextBox)new VO.ErrorBox(__Usual._NIL, "Empty offer - unable to read sheet")).Show();
			return false;
		}

		// Let user choose file to import from - unless a file is already specified
		if (VulcanRTFuncs.Functions.Empty(cFileName))
		{
			oOpenDialog = new VO.OpenDialog(__Usual._NIL, "");
			((VO.StandardFileDialog)oOpenDialog).SetStyle(512u, false);
			((VO.StandardFileDialog)oOpenDialog).SetStyle(16u, false);
			((VO.StandardFileDialog)oOpenDialog).SetStyle(8388608u, true);
			((VO.StandardFileDialog)oOpenDialog).SetFilter(new __Array(new __Usual[] { "*.XLS;*.XLSX" }), new __Array(new __Usual[] { Language.GetLang("LANG_EXCEL_FILE") }), 1);
			((VO.StandardFileDialog)oOpenDialog).Show(3);
			cFileName = (string)((VO.StandardFileDialog)oOpenDialog).FileName;
		}

		// No filename still => no file chosen => return TRUE since the user cancelled this operation
		if (VulcanRTFuncs.Functions.Empty(cFileName))
		{
			return true;
		}

		oExcelReader = new ExcelReader(cFileName);
		// Returns false without a message of its own here.
		if (!oExcelReader.Start())
		{
			return false;
		}
		// Used as the fallback currency for rows whose currency cell is empty.
		cUsersCurrency = ((IUserPreferenceService)((ProjectBase)oProject).AppData).GetPreferenceValue("default-currency");

		// Collect a reference to the article if this row specifies an alternative
		OfferedArticle oRef = null;

		/* Iterate through all rows, starting at row 6. The row with index 5 is the header row*/
		while (lMoreFilesToGo)
		{
			iRow = checked(iRow + 1u);
			// Reads 13 cells from column 1. Element numbers used below are 1-based.
			aRow = oExcelReader.ReadRow(checked((int)iRow), 1, 13);

			// Returns false at once, so the log box and Quit further down are not reached.
			if (VulcanRTFuncs.Functions.Empty(aRow))
			{
				return false;
			}

			cFuncNo = Library.Functions.FromDBToString(aRow.__GetElement(1));

			// AScan returns 0 when the block finds no non-blank cell from element 2 onward. That
			// marks the end of the data, so a row with only an article number also ends the
			// import.
			if (VulcanRTFuncs.Functions.AScan(aRow, (Codeblock)new NonEmptyElementBlock(), 2, 11) == 0u)
			{
				lMoreFilesToGo = false;
				continue;
			}

			// A row with an article number starts a new article. A row without one becomes an
			// alternative to oRef, the previous main offered article, or a fresh offered article
			// for oArticle when oRef is null.
			if (!VulcanRTFuncs.Functions.Empty(cFuncNo))
			{
				SQLQuery oSQLQuery = new SQLQuery(((ProjectBase)oProject).Connection, "SELECT article_id FROM tender_article ta JOIN article a USING (article_id) WHERE a.article_func_no=? AND ta.tender_id=?", new __Array(new __Usual[] { cFuncNo, oOffer.TenderID }), false);

				if (!((CSQLQuery)oSQLQuery).Success)
				{
					((CSQLQuery)oSQLQuery).Close();
					lMoreFilesToGo = false;
					lSuccess = false;
				}

				if (((CSQLQuery)oSQLQuery).RowCount == 0)
				{
					((CSQLQuery)oSQLQuery).Close();
					// With oRef cleared, following rows without a number build new offered
					// articles from oArticle, which still holds the previously resolved article.
					oRef = null;
					// The localized message receives the row number and the article number as
					// merge values.
					cSQLErrorLog = cSQLErrorLog + Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_UNABLE_TO_GET_ARTICLE") + "\r\n", new __Array(new __Usual[] { iRow, cFuncNo }));
					continue;
				}

				int iArticleID = (int)oSQLQuery.FieldGet(1);
				((CSQLQuery)oSQLQuery).Close();

				oArticle = new TenderArticle(oProject, iArticleID, oOffer.Tender, false);

				/* Find the article */
				oSQLQuery = new SQLQuery(((ProjectBase)oProject).Connection, "SELECT oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  FROM offered_article oa JOIN tender_article ta USING (article_id, tender_id) JOIN article a USING (article_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE a.article_func_no=? AND ta.tender_id=? AND oa.supplier_id=? AND oa.alternative_to IS NULL", new __Array(new __Usual[] { cFuncNo, ((DBRecord)oOffer.Tender).ID, ((DBRecord)oOffer.Supplier).ID }), false);

				if (!((CSQLQuery)oSQLQuery).Success)
				{
					((CSQLQuery)oSQLQuery).Close();
					lMoreFilesToGo = false;
					lSuccess = false;
					// Jumps to the loop test, which now exits because lMoreFilesToGo is false.
					continue;
				}

				// If this supplier already has a main offered article (alternative_to IS NULL) for
				// this article number in the tender, the sheet row is saved as a new alternative
				// to it. oRef then points to that main offered article.
				if (((CSQLQuery)oSQLQuery).RowCount > 0)
				{
					oOfferedArticle = new OfferedArticle((int)oSQLQuery.FieldGetByName("offered_article_id"), oProject, oOffer, (Article)oArticle);
					oOfferedArticle.Load(oSQLQuery);
					oRef = oOfferedArticle;
					oOfferedArticle = oOfferedArticle.AddAlternative();
				}
				else
				{
					// ID 0 marks a new record. It becomes oRef, so number-less rows after it are
					// saved as its alternatives.
					oOfferedArticle = new OfferedArticle(0, oProject, oOffer, (Article)oArticle);
					oRef = oOfferedArticle;
				}
				((CSQLQuery)oSQLQuery).Close();
			}
			else
			{
				if (oRef != null)
				{
					oOfferedArticle = oRef.AddAlternative();
				}
				else
				{
					oOfferedArticle = new OfferedArticle(0, oProject, oOffer, (Article)oArticle);
				}
			}

			/* Set the information */
			oOfferedArticle.ModelNo = Library.Functions.FromDBToString(aRow.__GetElement(6));
			((DBRecord)oOfferedArticle).Name = Library.Functions.FromDBToString(aRow.__GetElement(7));
			oOfferedArticle.ModelName = Library.Functions.FromDBToString(aRow.__GetElement(8));
			oOfferedArticle.Fabricate = Library.Functions.FromDBToString(aRow.__GetElement(9));
			oOfferedArticle.Comment = Library.Functions.FromDBToString(aRow.__GetElement(10));

			// A non-numeric price, for example the text "n/a", is logged and replaced by 0, and
			// the row is still saved.
			if (VulcanRTFuncs.Functions.IsNumeric(aRow.__GetElement(11)))
			{
				oOfferedArticle.Price = (__VOFloat)aRow.__GetElement(11);
			}
			else
			{
				cSQLErrorLog = cSQLErrorLog + Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_PRICE_IS_NOT_NUMMERIC") + "\r\n", new __Array(new __Usual[] { iRow, cFuncNo }));
				oOfferedArticle.Price = new __VOFloat(0d, 0, 0);
			}

			// The log message takes the row, the fallback currency and the article number, in that
			// order.
			if (VulcanRTFuncs.Functions.Empty(Library.Functions.FromDBToString(aRow.__GetElement(12))))
			{
				cSQLErrorLog = cSQLErrorLog + Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_EMPY_CURRENCY") + "\r\n", new __Array(new __Usual[] { iRow, cUsersCurrency, cFuncNo }));
				oOfferedArticle.Currency = cUsersCurrency;
			}
			else
			{
				oOfferedArticle.Currency = Library.Functions.FromDBToString(aRow.__GetElement(12));
			}

			// A failed save is logged, and the loop moves on to the next row.
			if (!oOfferedArticle.Save())
			{
				cSQLErrorLog = cSQLErrorLog + Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_UNABLE_TO_SAVE") + "\r\n", new __Array(new __Usual[] { iRow, cFuncNo }));
			}
		}

		// The log box is shown only when at least one problem was recorded.
		if (cSQLErrorLog.Length > 0)
		{
			MLInfoLogBox oLogBox = new MLInfoLogBox(__Usual._NIL, Language.GetLang("LANG_LOG"), cSQLErrorLog);
			((ResizableDialog)oLogBox).Show(3);
		}
		oExcelReader.Quit();
		// False only when a lookup query failed; problems written to the log do not change the
		// result.
		return lSuccess;
	}

	/// <summary>
	/// Codeblock for AScan with one argument. It returns true when the element, converted to a
	/// string and trimmed, is not empty, so cells holding only spaces count as blank.
	/// </summary>
	private sealed class NonEmptyElementBlock : Codeblock
	{
		internal NonEmptyElementBlock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] args)
		{
			__Usual elem = Codeblock._BlockArg(args, 0);
			return VulcanRTFuncs.Functions.Trim(Library.Functions.FromDBToString(elem)).Length != 0;
		}
	}
}


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class SupplierTenderContactsListWindow : Vo.Library.ListWindow
{
	public SupplierTenderContactsListWindow(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// Load reads the connection from this field, so it must be set before Load is called.
	/// </summary>
	protected Project oProject;

	/// <summary>
	/// Returns false only for a null tender. A failed query still returns true and leaves the list
	/// unchanged.
	/// </summary>
	public virtual bool Load(Tender oTender, bool lForceReload)
	{
		SQLQuery oSQLQuery;
		if (oTender == null)
		{
			return false;
		}

		// One row per offer on the tender. The LEFT JOIN keeps offers that have no contact; when
		// both contact names are null, contact_name becomes a single space.
		oSQLQuery = new SQLQuery(((ProjectBase)oProject).Connection, "SELECT s.name, s.address, s.address2, s.phone_1, s.fax_1, s.email, coalesce(sc.first_name,'')||' '||coalesce(sc.last_name,'') AS contact_name, sc.phone_work, sc.phone_cell, sc.email as contact_email FROM offer o JOIN supplier s ON (o.supplier_id=s.supplier_id) LEFT JOIN supplier_contact sc ON (o.supplier_contact_id=sc.id AND o.supplier_id=sc.supplier_id)  WHERE o.tender_id=?", new __Array(new __Usual[] { ((DBRecord)oTender).ID }), false);

		if (((CSQLQuery)oSQLQuery).Success)
		{
			// The list is filled only when the query succeeds; the query is closed in either case.
			FillListView(__Usual.op_Implicit(oSQLQuery));
		}

		((CSQLQuery)oSQLQuery).Close();

		return true;
	}
}
