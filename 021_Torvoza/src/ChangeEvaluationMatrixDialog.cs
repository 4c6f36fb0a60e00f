/*
 * Edits the evaluation-matrix criteria (criterion text and weight) of one tender article, using a
 * generic table editor that lists and edits rows of the table set in InitializeSettings.
 * InitializeSettings takes the article and fills the shared column, type and button arrays that
 * the base editor and Add read. Add inserts one row with the article's keys appended. The three
 * copy actions call database functions to copy criteria between articles or from a standard set.
 * EndDialog asks for confirmation when the weights sum below 1, then raises the closing event and
 * closes.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using RTFuncs = VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Languages;

public class ChangeEvaluationMatrixDialog : TableEditorDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
	protected TenderArticle oTA;
	/// <summary>
	/// Handler that EndDialog invokes with nResult just before the base dialog closes.
	/// </summary>
	private EventHandler<int> eDialogClosingEvent;

	public override EventHandler<int> DialogClosingEvent
	{
		get
		{
			return eDialogClosingEvent;
		}
		set
		{
			eDialogClosingEvent = value;
		}
	}

	public override void Focus()
	{
		this.SetFocus(new __Usual[0]);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void Add(params __Usual[] args)
	{
		DynamicGUIDialog c;
		// Builds an input form from the column names, types and widths set in InitializeSettings;
		// a Result of 1 means the user confirmed it.
		c = new DynamicGUIDialog(new __Usual((object)this), (__Usual)1, (__Usual)Language.GetLang("LANG_ADD"), (__Usual)aListViewColumNames, (__Usual)aColumnTypes, (__Usual)(__Array)null, (__Usual)true, (__Usual)aColumnWidth);
		c.Show(new __Usual[0]);
		if (c.Result == (__Usual)1)
		{
			string lcSQL = " (";
			SQLQuery e;
			uint i;
			// t is one less than the field count, so the loop writes every field but the last with
			// a trailing comma. With "criteria" and "weight", t is 1: the loop adds "criteria, ",
			// the line after it adds "weight, tender_id, article_id) VALUES (", and the
			// placeholders come to "?, ?,?,?", four in all for four columns.
			uint t = RTFuncs.ALen(aListViewColumFields) - 1;

			for (i = 1; i <= t; i++)
			{
				lcSQL = (string)((__Usual)lcSQL + (aListViewColumFields.__GetElement((int)i - 1) + (__Usual)", "));
			}
			lcSQL = (string)((__Usual)lcSQL + (aListViewColumFields.__GetElement((int)i - 1) + (__Usual)", tender_id, article_id) VALUES ("));

			for (i = 1; i <= t; i++)
			{
				lcSQL += "?, ";
			}
			lcSQL += "?,?,?)";

			__Array values = c.Values;
			// Element 1 (zero-based) is the second input, the weight. It must lie in 0..1, or an
			// error box is shown and nothing is inserted.
			if (values.__GetElement(1) < (__Usual)0 || values.__GetElement(1) > (__Usual)1.0)
			{
				new ErrorBox(new __Usual((object)this), (__Usual)Language.GetLang("LANG_WEIGHT_BETWEEN_0_1")).Show(new __Usual[0]);
			}
			else
			{
				// Tender ID then article ID, in the same order as the tender_id, article_id
				// columns named in the SQL.
				RTFuncs.AAdd(values, (__Usual)oTA.Tender.ID);
				RTFuncs.AAdd(values, (__Usual)oTA.ID);
				e = new SQLQuery(oProject.Connection, "INSERT INTO " + cTableName + lcSQL, values, (__Usual)false);
				e.Close();
				this.RefreshListView(new __Usual[0]);
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void Copy(params __Usual[] args)
	{
		ListSelectorDialog l;
		// Offers articles from every tender, but only those that already have at least one
		// criterion, sorted by tender name and article number.
		SQLQuery e = new SQLQuery(oProject.Connection, "SELECT t.name as tender_name, ta.name, a.article_func_no, ta.tender_id, ta.article_id FROM tender_article ta, tender t, article a" +
			" WHERE ta.tender_id=t.tender_id AND ta.article_id=a.article_id AND EXISTS (SELECT * FROM tender_article_evaluation_matrix_criteria e" +
			" WHERE ta.tender_id=e.tender_id AND ta.article_id=e.article_id) ORDER BY t.name, a.article_func_no;", (__Array)null, (__Usual)false);

		if (e.Success)
		{
			l = new ListSelectorDialog(new __Usual((object)this), new __Usual((object)oProject));
			l.ListViewColumFields = new __Array(new __Usual[] { "tender_name", "article_func_no", "name", "tender_id", "article_id" });
			l.ListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_TENDER"), Language.GetLang("LANG_ARTICLE_NO"), Language.GetLang("LANG_NAME"), "", "" });
			// The ID columns get width 0 so they stay hidden but can still be read from the
			// selected item.
			l.ListViewColumWidth = new __Array(new __Usual[] { 10, 8, 10, 0, 0 });
			l.BuildListView(new __Usual[0]);
			l.FillListView(e);
			e.Close();
			l.Show((__Usual)3);
		}
		else
		{
			e.Close();
			return;
		}

		// l is only reached when the query succeeded, because the failure branch returns.
		if (l.Result == (__Usual)1)
		{
			ListViewItem i = l.GetSelectedItem;
			if (!RTFuncs.Empty(new __Usual((object)i)))
			{
				// Passes the selected article and tender first, then the current article and
				// tender.
				e = new SQLQuery(oProject.Connection, "SELECT copy_evaluation_matrix(?,?,?,?)", new __Array(new __Usual[] { i.GetValue((__Usual)new __Symbol("ARTICLE_ID")), i.GetValue((__Usual)new __Symbol("TENDER_ID")), (__Usual)oTA.ID, (__Usual)oTA.Tender.ID }), (__Usual)false);
				e.Close();
				this.RefreshListView(new __Usual[0]);
			}
		}
	}

	public override IntPtr GetHandle()
	{
		return (IntPtr)this.Handle(new __Usual[0]);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void CopyTo(params __Usual[] args)
	{
		var o = oProject.Connection;
		// Lists the other articles of the same tender, leaving out the current one.
		string p = "SELECT article_func_no, ta.name, ta.article_id FROM tender_article ta join article using (article_id) WHERE ta.tender_id=? AND article_id != ?";
		SQLQuery e = new SQLQuery(o, p, new __Array(new __Usual[] { (__Usual)oTA.Tender.ID, (__Usual)oTA.ID }), (__Usual)false);

		if (!e.Success)
		{
			e.Close();
			return;
		}

		ListSelectorDialog l = new ListSelectorDialog(new __Usual((object)this), new __Usual((object)oProject), (__Usual)300, (__Usual)400);
		l.Caption = (__Usual)Language.GetLang("LANG_REPORT_TENDER_ARTICLES");
		// Check boxes let several target articles be picked at once.
		l.CheckBoxes = true;
		l.ListViewColumFields = new __Array(new __Usual[] { "article_func_no", "name", "article_id" });
		l.ListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_ARTICLE_NO"), Language.GetLang("LANG_NAME"), "" });
		l.ListViewColumWidth = new __Array(new __Usual[] { 10, 15, 0 });
		l.BuildListView(new __Usual[0]);
		l.FillListView(e);
		e.Close();
		l.Show((__Usual)3);

		if (l.Result == (__Usual)1)
		{
			__Array i = l.GetSelectedValues(new __Symbol("ARTICLE_ID"));
			uint t = RTFuncs.ALen(i);

			for (uint n = 1; n <= t; n++)
			{
				// IDs come back as strings; Val turns them into numbers, and an empty or zero
				// result is skipped.
				if (!RTFuncs.Empty(RTFuncs.Val((string)i.__GetElement((int)n - 1))))
				{
					// The reverse of Copy: the current article and tender come first, then each
					// selected article with the same tender. No list refresh follows.
					e = new SQLQuery(oProject.Connection, "SELECT copy_evaluation_matrix(?,?,?,?)", new __Array(new __Usual[] { (__Usual)oTA.ID, (__Usual)oTA.Tender.ID, RTFuncs.Val((string)i.__GetElement((int)n - 1)), (__Usual)oTA.Tender.ID }), (__Usual)false);
					e.Close();
				}
			}
		}
	}

	public override string GetCaption()
	{
		return (string)this.Caption;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void CopyStandard(params __Usual[] args)
	{
		// The list is refreshed only when the call succeeds, and the query is closed in either
		// case.
		SQLQuery s = new SQLQuery(oProject.Connection, "SELECT copy_standard_evaluation_matrix(?,?)", new __Array(new __Usual[] { (__Usual)oTA.ID, (__Usual)oTA.Tender.ID }), (__Usual)false);

		if (s.Success)
		{
			this.RefreshListView(new __Usual[0]);
		}

		s.Close();
	}

	[ClipperCallingConvention(new string[] { "n" })]
	public override __Usual EndDialog(params __Usual[] args)
	{
		__Usual n = default(__Usual);
		// Threshold that the summed weights are compared against.
		int u = 1;
		if (args != null && args.Length > 0)
		{
			n = args[0];
		}

		SQLQuery s = new SQLQuery(oProject.Connection, "SELECT sum(weight) FROM tender_article_evaluation_matrix_criteria WHERE article_id=? AND tender_id=?", new __Array(new __Usual[] { (__Usual)oTA.ID, (__Usual)oTA.Tender.ID }), (__Usual)false);

		if (s.Success)
		{
			// A NULL sum (no criteria) or a total below 1 asks for confirmation. Answering no
			// returns without closing. If the query fails, the check is skipped and the dialog
			// closes.
			if (RTFuncs.Empty(s.FieldGet(1)) || s.FieldGetDecimal(1) < u)
			{
				if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM"), Language.GetLang("LANG_ERROR_EVALUTION_WEIGHT_TO_LOW"), this))
				{
					return __Usual._NIL;
				}
			}
		}

		if (eDialogClosingEvent != null)
		{
			// The event gets nResult, not the n argument passed to EndDialog.
			eDialogClosingEvent(this, nResult);
		}

		base.EndDialog(n);
		return __Usual._NIL;
	}

	/// <summary>
	/// oItem is cast to TenderArticle, so any other item type throws here.
	/// </summary>
	protected override void InitializeSettings(DBItem oItem)
	{
		oTA = (TenderArticle)oItem;
		cTableName = "tender_article_evaluation_matrix_criteria";
		aListViewColumFields = new __Array(new __Usual[] { "criteria", "weight" });
		aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_CRITERIA"), Language.GetLang("LANG_WEIGHT") });
		aListViewColumWidth = new __Array(new __Usual[] { 15, 10 });
		aListViewColumType = new __Array(new __Usual[] { "", "N", "" });
		aColumnTypes = new __Array(new __Usual[] { "C", "N" });
		// Restricts the listed rows to this tender and article by appending both IDs as text to a
		// WHERE clause.
		cOrderField = " WHERE tender_id=" + RTFuncs.AsString((__Usual)oTA.Tender.ID) + " AND article_id=" + RTFuncs.AsString((__Usual)oTA.ID) + "";
		aColumnWidth = new __Array(new __Usual[] { 250, 50 });
		// Each button is a pair of a symbol and a translated caption.
		aButtons = new __Array(new __Usual[] {
			new __Array(new __Usual[] { new __Symbol("ADD"), Language.GetLang("LANG_NEW") }),
			new __Array(new __Usual[] { new __Symbol("REMOVE"), Language.GetLang("LANG_DELETE") }),
			new __Array(new __Usual[] { new __Symbol("PROPERTIES"), Language.GetLang("LANG_EDIT") }),
			new __Array(new __Usual[] { new __Symbol("COPYSTANDARD"), Language.GetLang("LANG_COPY_FROM_STANDARD") }),
			new __Array(new __Usual[] { new __Symbol("COPYTO"), Language.GetLang("LANG_COPY_TO") }),
			new __Array(new __Usual[] { new __Symbol("COPY"), Language.GetLang("LANG_COPY_FROM_ARTICLE") }),
			new __Array(new __Usual[] { new __Symbol("ENDDIALOG"), Language.GetLang("LANG_CLOSE") }) });
	}
}
