/*
 * Lists the integrity rules stored in rfp_article_constraint and lets the user add, remove and run
 * them. RefreshListView reloads the whole table after each removal and on RuleChanged.
 * Double-click, Return and Properties all open the run dialog for the selected rule; a confirmed
 * choice opens a result window that checks the project with that rule. The class also implements
 * IVulcanDialog so a dialog service can host it, exposing its handle, caption, focus and a
 * closing-event handler.
 */
using System;
using Desktop.Common.Dialogs.Legacy;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public class IntegrityRuleListWindow : Vo.Library.ListWindow, IVulcanDialog {
	protected Project oProject;
	private EventHandler<int> eDialogClosingEvent;
	[ClipperCallingConvention(new string[] { })]
	public override void Add(params __Usual[] a) {
		Library.Functions.ShowWaitCursor();
		new ArticleRFPRuleEditWindow(this, oProject).Show();
		Library.Functions.ShowNormalCursor();
		return;
	}
	public override unsafe IntPtr GetHandle() {
		IntPtr retVal = (IntPtr)this.Handle();
		return retVal;
	}
	public override EventHandler<int> DialogClosingEvent {
		get {
			EventHandler<int> ret = eDialogClosingEvent;
			return ret;
		}
		set {
			eDialogClosingEvent = value;
		}
	}
/// <summary>
/// Gives focus to the dialog.
/// </summary>
	public override void Focus() {
		this.SetFocus();
	}
	public override String GetCaption() {
		return (String)this.Caption;
	}
	[ClipperCallingConvention(new string[] { "nResult" })]
	public override __Usual EndDialog(params __Usual[] a) {
		__Usual nResult = default(__Usual);
		if (a != null && a.Length > 0)
		{
		nResult = a[0];
		}
		return true;
	}
	[ClipperCallingConvention(new string[] { })]
	public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a) {
		this.Properties();
		return __Usual._NIL;
	}
	[ClipperCallingConvention(new string[] { })]
	public override __Usual OnReturnKeyDown(params __Usual[] a) {
		this.Properties();
		return __Usual._NIL;
	}
	[ClipperCallingConvention(new string[] { })]
	public override void Properties(params __Usual[] a) {
		ListViewItem oItem = this.GetSelectedItem();
		if (VulcanRTFuncs.Functions.Empty(oItem)) {
			return;
		}
		// The ID column text is parsed with Val into the rule ID; for example, "42" gives 42.
		Int32 lId = (Int32)VulcanRTFuncs.Functions.Val((String)oItem.GetText(new __Symbol("ID")));
		RuleObject oO = new RuleObject(lId, oProject);
		RuleRunDialog oRRD = new RuleRunDialog(this, oO);
		// Only a dialog result of 1, set by RunOver or RunUnder, starts the check, and lReverse is
		// true only when RunOver was chosen.
		if (oRRD.Result == 1) {
			RuleRunWindowDialog oRS = new RuleRunWindowDialog(this, oProject);
			oRS.Show();
			oRS.CheckProject(lId, oRRD.lReverse);
		}
	}
	[ClipperCallingConvention(new string[] { })]
	public override void RefreshListView(params __Usual[] a) {
		Library.Functions.ShowWaitCursor();
		cSQLConnection oCo = ((ProjectBase)oProject).Connection;
		// The two bound parameters fill the CASE placeholders in order: the localized yes text for
		// rows where count_down is true, and the localized no text otherwise. Rows come back
		// ordered by id.
		Vo.Library.SQLQuery oQ = new Vo.Library.SQLQuery(oCo, "SELECT get_rfp_field_name(rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no) as rfp_field, get_article_field_name(article_flag_no, article_group_no, article_group_element_no, article_field_no) as article_field, (CASE WHEN count_down=TRUE THEN ? ELSE ? END) AS lang_count_down, * FROM rfp_article_constraint ORDER BY id", new __Array(new __Usual[2] { Language.GetLang("LANG_YES"), Language.GetLang("LANG_ANSWER_NO") }), false);
		// When the query fails, the list keeps its previous contents.
		if (!(((Torvoza.Galtenix.Library.CSQLQuery)oQ).Success)) {
			((Torvoza.Galtenix.Library.CSQLQuery)oQ).Close();
			return;
		}
		Library.Functions.ShowNormalCursor();
		this.FillListView(oQ);
		((Torvoza.Galtenix.Library.CSQLQuery)oQ).Close();
		return;
	}
	[ClipperCallingConvention(new string[] { })]
	public override void Remove(params __Usual[] a) {
		Library.Functions.ShowWaitCursor();
		ListViewItem oItem = this.GetSelectedItem();
		if (VulcanRTFuncs.Functions.Empty(oItem)) {
			Library.Functions.ShowNormalCursor();
			return;
		}
		Int32 lId = (Int32)VulcanRTFuncs.Functions.Val((String)oItem.GetText(new __Symbol("ID")));
		cSQLConnection oCo = ((ProjectBase)oProject).Connection;
		// Deletes the row with the parsed ID, then reloads the list so the removed row disappears
		// from it.
		Vo.Library.SQLQuery oQ = new Vo.Library.SQLQuery(oCo, "DELETE FROM rfp_article_constraint WHERE id=?", new __Array(new __Usual[1] { lId }), false);
		((Torvoza.Galtenix.Library.CSQLQuery)oQ).Close();
		RefreshListView();
		Library.Functions.ShowNormalCursor();
		return;
	}
	[ClipperCallingConvention(new string[] { })]
	public override void RuleChanged(params __Usual[] a) {
		this.RefreshListView();
		return;
	}
}
