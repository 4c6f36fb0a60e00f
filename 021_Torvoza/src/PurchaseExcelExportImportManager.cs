/*
 * Moves purchase data between the database and Excel workbooks, using the project given to the
 * constructor for the database connection and the default-currency preference. The export sums
 * tender occurrence quantities per article and writes a tender header, a row of column titles and
 * one row per article, either into a new sheet or into a chosen template. The import reads a
 * filled sheet row by row from row 6 and saves each row as an offered article of a supplier's
 * offer. Across import rows the last base article is remembered, so rows without an article number
 * become alternatives of the article above them. NonEmptyTextBlock is the per-cell test that
 * decides where the import data ends.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Runtime.InteropServices;

using System;
using Languages;
using Infrastructure.Preferences;

#pragma warning disable 1591

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PurchaseExcelExportImportManager
{
	/// <summary>
	/// Compared against the number returned by the template question box in ExportTenderArticles.
	/// </summary>
	private const int ReplyCancel = 2;
	private const int ReplyYes = 6;

	/// <summary>
	/// Source of the connection and of AppData for both methods; it is set only by the constructor.
	/// </summary>
	protected Torvoza.Galtenix.Classes.Project oProject;

	[ClipperCallingConvention(new string[] { "oProject" })]
	public PurchaseExcelExportImportManager(params __Usual[] args)
	{
		// With no arguments this default value is converted, so oProject comes from whatever
		// ToObject gives for it.
		__Usual project = default(__Usual);
		if (args != null && args.Length > 0)
		{
			project = args[0];
		}
		oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(project);
	}

	/// <summary>
	/// Writes the tender's articles, with summed quantities, to a new sheet or a chosen template.
	/// It returns true when the user picks ReplyCancel, even though nothing is written.
	/// </summary>
	public virtual bool ExportTenderArticles(Torvoza.Galtenix.Classes.Tender oTender)
	{
		Vo.ProjectLibrary.ExcelWriter oExcel;
		OpenDialog oFileDialog;
		Vo.Library.SQLQuery oQuery;
		TextBox oReplyBox;
		int nReply;
		string cPath = "";
		string cCurrency = "";
		string cSQL = "";

		if (oTender == null)
		{
			new ErrorBox(__Usual._NIL, (__Usual)"Empty tender - unable to generate sheet").Show();
			return false;
		}

		// The numeric reply from this box selects one of the three paths below.
		oReplyBox = new TextBox(__Usual._NIL, (__Usual)Language.GetLang("LANG_USE_OF_TEMPLATE"), (__Usual)Language.GetLang("LANG_USE_OF_TEMPLATE_DESC"), (__Usual)3);
		nReply = (int)oReplyBox.Show();

		// ReplyCancel skips the export entirely. ReplyYes asks for a template; any other reply
		// leaves cPath empty so ExcelWriter starts without a template.
		if (nReply == ReplyCancel)
		{
			return true;
		}
		else if (nReply == ReplyYes)
		{
			// choose template
			oFileDialog = new OpenDialog(__Usual._NIL, (__Usual)"");
			oFileDialog.SetStyle((__Usual)512u, (__Usual)false);
			oFileDialog.SetStyle((__Usual)16u, (__Usual)false);
			oFileDialog.SetStyle((__Usual)8388608u, (__Usual)true);
			oFileDialog.SetFilter((__Usual)new __Array(new __Usual[] { (__Usual)"*.XLT;*.XLS;*.XLSX" }), (__Usual)new __Array(new __Usual[] { (__Usual)Language.GetLang("LANG_MS_EXCEL_FILE_OR_TEMPLATE") }), (__Usual)1);
			oFileDialog.Show((__Usual)3);
			// The chosen file becomes the template path; when no template is chosen, cPath stays
			// "".
			cPath = (string)oFileDialog.FileName;
		}

		oExcel = new Vo.ProjectLibrary.ExcelWriter(cPath);
		// A failed start ends the export before any query runs.
		if (!oExcel.Start())
		{
			return false;
		}

		// The currency is bound to the trailing ? in the select list, so every result row carries
		// it in its last column.
		cCurrency = UserPreferenceServiceExtensions.GetPreferenceValue((IUserPreferenceService)oProject.AppData, "default-currency");
		// Each result row has 12 columns, matching the 12 titles in headerDataLang: five data
		// columns, six empty strings for the supplier's article number, model name, model,
		// manufacturer, comment and unit price, and the currency.
		cSQL = "SELECT a.article_func_no, ta.name, a.bim_id, sum(toc.quantity) AS quantity, sum(toc.quantity_option) AS quantity_option, " +
			"'','','','','','',? " +
			"FROM tender_occurrence toc JOIN purchase_occurrence p ON (toc.tender_id = p.article_tender_id AND toc.occurrence_id = p.occurrence_id), " +
			"article a, tender_article ta " +
			"WHERE toc.tender_id=? AND toc.tender_id=p.article_tender_id AND a.article_id=p.article_id AND p.article_id = ta.article_id " +
			"AND p.article_tender_id = ta.tender_id " +
			"GROUP BY a.article_id, a.article_func_no, ta.name, a.bim_id ORDER BY a.article_func_no";

		Torvoza.Galtenix.SQL.cSQLConnection oCon;
		oCon = oProject.Connection;

		// Parameter order follows the placeholders: the currency in the select list comes before
		// the tender id in WHERE.
		oQuery = new Vo.Library.SQLQuery(oCon, cSQL, new __Array(new __Usual[] { (__Usual)cCurrency, (__Usual)oTender.ID }), (__Usual)false);

		if (!oQuery.Success)
		{
			oQuery.Close();
			// On a failed query the workbook is still shown, but the method reports false.
			oExcel.Show();
			return false;
		}

		// The tender header goes at row 3, column 2; StartRow is then moved to 5 for the column
		// titles.
		oExcel.ExcelWrapper.HeaderRowStart = 1;
		oExcel.StartColumn = 2;
		oExcel.StartRow = 3;

		__Array headerData, headerDataLang;
		// The apostrophe before the tender number makes Excel keep it as text.
		headerData = new __Array(new __Usual[] {
			(__Usual)new __Array(new __Usual[] {
				(__Usual)(Language.GetLang("LANG_TENDER") + ":"),
				(__Usual)oTender.Name,
				(__Usual)("'" + oTender.No) }) });
		headerDataLang = new __Array(new __Usual[] {
			(__Usual)new __Array(new __Usual[] {
				(__Usual)Language.GetLang("LANG_ARTICLE_NO"),
				(__Usual)(Language.GetLang("LANG_ARTICLE_NAME") + ":"),
				(__Usual)Language.GetLang("LANG_BIM_ID"),
				(__Usual)Language.GetLang("LANG_QUANTITY"),
				(__Usual)Language.GetLang("LANG_QUANTITY_OPTION"),
				(__Usual)Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"),
				(__Usual)Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"),
				(__Usual)Language.GetLang("LANG_MODEL"),
				(__Usual)Language.GetLang("LANG_MANUFACTURE"),
				(__Usual)Language.GetLang("LANG_COMMENT"),
				(__Usual)Language.GetLang("LANG_UNIT_PRICE"),
				(__Usual)Language.GetLang("LANG_CURRENCY") }) });

		try
		{
			// A template keeps its own formatting, so values are only filled in; a new sheet gets
			// formatted headers through FillHeader.
			if (oExcel.UsingTemplate)
			{
				oExcel.FillData(headerData);
				oExcel.StartRow = 5;
				oExcel.FillData(headerDataLang);
			}
			else
			{
				oExcel.FillHeader(headerData, true, true, true, 15, 1, 2, false);
				oExcel.StartRow = 5;
				oExcel.FillHeader(headerDataLang, true, true, true, 15, 1, 15, false);
			}

			// The rows follow the titles; the template flag is passed so the writer can treat
			// template and plain sheets differently.
			oExcel.WriteQueryResult(oQuery, oExcel.UsingTemplate);

			oExcel.FillGeneratedInfo(oProject);
		}
		catch (Integration.Office.ExcelWrapperException e)
		{
			// Writer errors are shown to the user with their own message.
			new ErrorBox(__Usual._NIL, (__Usual)e.Message).Show();
			oQuery.Close();
			return false;
		}
		catch (COMException)
		{
			// COM failures from Office get a localized generic message instead.
			Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), null);
			return false;
		}

		oQuery.Close();
		oExcel.Show();
		return true;
	}

	/// <summary>
	/// Returns true when no file is chosen, returns false when a row read comes back empty, and
	/// otherwise returns lMayBeAlternative, which only a failed query sets to false. Problems with
	/// single rows are gathered and shown as one log, not returned.
	/// </summary>
	public virtual bool ImportOfferedArticles(Torvoza.Galtenix.Classes.Offer oOffer, string cFileName)
	{
		Torvoza.Galtenix.Classes.OfferedArticle oBaseArticle = null;
		Torvoza.Galtenix.Classes.OfferedArticle oOfferedArticle;
		Torvoza.Galtenix.Classes.TenderArticle oTenderArticle = null;

		OpenDialog oFileDialog;
		Vo.ProjectLibrary.ExcelReader oExcel;
		__Array arData;
		bool lSuccess;
		int nRow;

		string cCurrency = "";
		string cArticleNo = "";
		string cMessageResult = "";
		bool lMayBeAlternative;

		if (oOffer == null)
		{
			new ErrorBox(__Usual._NIL, (__Usual)"Empty offer - unable to read sheet").Show();
			return false;
		}

		// Without a file name the user is asked for one.
		if (VulcanRTFuncs.Functions.Empty((__Usual)cFileName))
		{
			oFileDialog = new OpenDialog(__Usual._NIL, (__Usual)"");
			oFileDialog.SetStyle((__Usual)512u, (__Usual)false);
			oFileDialog.SetStyle((__Usual)16u, (__Usual)false);
			oFileDialog.SetStyle((__Usual)8388608u, (__Usual)true);
			oFileDialog.SetFilter((__Usual)new __Array(new __Usual[] { (__Usual)"*.XLS;*.XLSX" }), (__Usual)new __Array(new __Usual[] { (__Usual)Language.GetLang("LANG_EXCEL_FILE") }), (__Usual)1);
			oFileDialog.Show((__Usual)3);
			cFileName = (string)oFileDialog.FileName;
		}

		if (VulcanRTFuncs.Functions.Empty((__Usual)cFileName))
		{
			// A cancelled dialog leaves the name empty and counts as success with nothing
			// imported.
			return true;
		}

		oExcel = new Vo.ProjectLibrary.ExcelReader(cFileName);

		if (!oExcel.Start())
		{
			return false;
		}

		cCurrency = UserPreferenceServiceExtensions.GetPreferenceValue((IUserPreferenceService)oProject.AppData, "default-currency");

		// Incremented before each read, so the first row read is 6, right below the title row 5
		// that the export writes.
		nRow = 5;
		lSuccess = true;
		lMayBeAlternative = true;
		while (lSuccess)
		{
			nRow = nRow + 1;
			// Reads 13 cells of the row into arData.
			arData = oExcel.ReadRow(nRow, 1, 13);
			// empty line in excel
			if (VulcanRTFuncs.Functions.Empty((__Usual)arData))
			{
				return false;
			}

			cArticleNo = Library.Functions.FromDBToString(arData.__GetElement(1));

			// AScan checks elements 2 to 12; if none holds non-blank text, the row marks the end
			// of data. For example, a row with only an article number ends the import.
			if (VulcanRTFuncs.Functions.AScan((__Usual)arData, (__Usual)(Codeblock)new NonEmptyTextBlock(), (__Usual)2, (__Usual)11) == 0)
			{
				lSuccess = false;
			}
			else
			{
				// A row with an article number starts a new base article; a row without one is
				// added as an alternative of the current base.
				if (!VulcanRTFuncs.Functions.Empty((__Usual)cArticleNo))
				{
					Vo.Library.SQLQuery oTenderArticleQuery;
					oTenderArticleQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT article_id FROM tender_article ta JOIN article a USING (article_id) WHERE a.article_func_no=? AND ta.tender_id=?", new __Array(new __Usual[] { (__Usual)cArticleNo, (__Usual)oOffer.TenderID }), (__Usual)false);
					if (!oTenderArticleQuery.Success)
					{
						oTenderArticleQuery.Close();
						lSuccess = false;
						lMayBeAlternative = false;
					}

					// For an unknown article number the row is logged, and the base is cleared so
					// following rows without a number are not attached to an earlier article.
					if (oTenderArticleQuery.RowCount == 0)
					{
						oTenderArticleQuery.Close();
						// no such article number in tender
						oBaseArticle = null;
						cMessageResult += Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_UNABLE_TO_GET_ARTICLE") + "\r\n", new __Array(new __Usual[] { (__Usual)nRow, (__Usual)cArticleNo }));
						continue;
					}

					int nTenderArticleID;
					nTenderArticleID = (int)oTenderArticleQuery.FieldGet(1);
					oTenderArticleQuery.Close();
					oTenderArticle = new Torvoza.Galtenix.Classes.TenderArticle((__Usual)oProject, (__Usual)nTenderArticleID, (__Usual)oOffer.Tender, (__Usual)false);

					Vo.Library.SQLQuery oOfferedArticleQuery;
					// Finds this supplier's existing offered article for the article, excluding
					// alternatives (alternative_to IS NULL).
					oOfferedArticleQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  FROM offered_article oa JOIN tender_article ta USING (article_id, tender_id) JOIN article a USING (article_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE a.article_func_no=? AND ta.tender_id=? AND oa.supplier_id=? AND oa.alternative_to IS NULL", new __Array(new __Usual[] { (__Usual)cArticleNo, (__Usual)oOffer.Tender.ID, (__Usual)oOffer.Supplier.ID }), (__Usual)false);
					if (!oOfferedArticleQuery.Success)
					{
						oOfferedArticleQuery.Close();
						lSuccess = false;
						lMayBeAlternative = false;
						continue;
					}

					// An existing offer is loaded as the base, and the row's values go into a new
					// alternative of it, so the stored values stay unchanged. Otherwise a new
					// record with id 0 is the base and takes the row's values itself.
					if (oOfferedArticleQuery.RowCount > 0)
					{
						oOfferedArticle = new Torvoza.Galtenix.Classes.OfferedArticle((int)oOfferedArticleQuery.FieldGetByName("offered_article_id"), oProject, oOffer, oTenderArticle);
						oOfferedArticle.Load(oOfferedArticleQuery);
						oBaseArticle = oOfferedArticle;
						oOfferedArticle = oOfferedArticle.AddAlternative();
					}
					else
					{
						oOfferedArticle = new Torvoza.Galtenix.Classes.OfferedArticle(0, oProject, oOffer, oTenderArticle);
						oBaseArticle = oOfferedArticle;
					}
					oOfferedArticleQuery.Close();
				}
				else
				{
					if (oBaseArticle != null)
					{
						oOfferedArticle = oBaseArticle.AddAlternative();
					}
					else
					{
						// With no base yet, a new record is made for the last tender article
						// found, which is still null if no numbered row has matched.
						oOfferedArticle = new Torvoza.Galtenix.Classes.OfferedArticle(0, oProject, oOffer, oTenderArticle);
					}
				}

				// Elements 6 to 10 are copied as text.
				oOfferedArticle.ModelNo = Library.Functions.FromDBToString(arData.__GetElement(6));
				oOfferedArticle.Name = Library.Functions.FromDBToString(arData.__GetElement(7));
				oOfferedArticle.ModelName = Library.Functions.FromDBToString(arData.__GetElement(8));
				oOfferedArticle.Fabricate = Library.Functions.FromDBToString(arData.__GetElement(9));
				oOfferedArticle.Comment = Library.Functions.FromDBToString(arData.__GetElement(10));

				if (VulcanRTFuncs.Functions.IsNumeric(arData.__GetElement(11)))
				{
					// A non-numeric price is logged and saved as 0.
					oOfferedArticle.Price = (__VOFloat)arData.__GetElement(11);
				}
				else
				{
					cMessageResult += Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_PRICE_IS_NOT_NUMMERIC") + "\r\n", new __Array(new __Usual[] { (__Usual)nRow, (__Usual)cArticleNo }));
					oOfferedArticle.Price = new __VOFloat(0d, 0, 0);
				}

				// An empty currency falls back to the user's default currency, and the row is
				// logged with that currency.
				if (VulcanRTFuncs.Functions.Empty((__Usual)Library.Functions.FromDBToString(arData.__GetElement(12))))
				{
					cMessageResult += Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_EMPY_CURRENCY") + "\r\n", new __Array(new __Usual[] { (__Usual)nRow, (__Usual)cCurrency, (__Usual)cArticleNo }));
					oOfferedArticle.Currency = cCurrency;
				}
				else
				{
					oOfferedArticle.Currency = Library.Functions.FromDBToString(arData.__GetElement(12));
				}

				// A failed save is only logged, and the loop goes on to the next row.
				if (!oOfferedArticle.Save())
				{
					cMessageResult += Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_UNABLE_TO_SAVE") + "\r\n", new __Array(new __Usual[] { (__Usual)nRow, (__Usual)cArticleNo }));
				}
			}
		}

		if (cMessageResult.Length > 0)
		{
			// All row messages gathered in the loop are shown together in one log box.
			new Vo.Library.MLInfoLogBox(__Usual._NIL, (__Usual)Language.GetLang("LANG_LOG"), (__Usual)cMessageResult).Show((__Usual)3);
		}

		oExcel.Quit();

		return lMayBeAlternative;
	}

	/// <summary>
	/// One-argument codeblock for AScan: true when the cell, turned into a string and trimmed, is
	/// not empty.
	/// </summary>
	private sealed class NonEmptyTextBlock : Codeblock
	{
		internal NonEmptyTextBlock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] args)
		{
			__Usual elem = Codeblock._BlockArg(args, 0);
			return (__Usual)(VulcanRTFuncs.Functions.Trim(Library.Functions.FromDBToString(elem)).Length > 0);
		}
	}
}
#pragma warning restore 1591
// eof
