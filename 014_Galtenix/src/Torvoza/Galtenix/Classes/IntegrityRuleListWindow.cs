/*
 * Lists a project's integrity rules and lets the user run, delete or add them. The constructor
 * takes the project, sets up four parallel column arrays and fills the list through
 * RefreshListView. Remove and RuleChanged call RefreshListView again to reload every row.
 * Double-click and Return both go to Properties, which reads the selected row's id, asks
 * RuleRunDialog how to run the rule and, on a confirmed choice, hands the id and direction to a
 * new RuleRunWindow. Each database step uses oProject's connection, so the project must be set
 * before any of them.
 */
using System.Runtime.InteropServices;
using Vo.Library;
using Vulcan.VO;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using VulcanVOWin32APILibrary;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
namespace Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class IntegrityRuleListWindow : ListWindow, global::Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
	/// <summary>
	/// (owner, project), as IntegrityRuleListWindowStarter and ProjectWindow open it: one row per rule of
	/// RefreshListView's query (the RFP field, operator, article field, countdown and severity; the rule id hidden,
	/// Properties and Remove read it), filled as it opens.
	/// </summary>
	public IntegrityRuleListWindow(params Vulcan.__Usual[] args) : base(args) {
		// Only a second argument sets the project; with one argument or none, oProject stays null.
		if (args != null && args.Length > 1) {
			oProject = (Project)__Usual.ToObject(args[1]);
		}
		// The four column arrays are parallel: entry n of each describes the same column, so all
		// must keep six entries in this order.
		aListViewColumFields = new __Array(new __Usual[] { "rfp_field", "operator", "article_field", "lang_count_down", "severity", "id" });
		aListViewColumNames = new __Array(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_FIELD"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OPERATOR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_FIELD"), Torvoza.Galtenix.Language.Language.GetLang("LANG_COUNTDOWN"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEVERITY"), "" });
		aListViewColumWidth = new __Array(new __Usual[] { 30, 8, 30, 10, 8, 0 });
		aListViewColumType = new __Array(new __Usual[] { "C", "C", "C", "C", "N", "N" });
		// BuildListView and RefreshListView run only after all four column arrays are set.
		BuildListView();
		RefreshListView();
	}

    protected Project oProject;

    [ClipperCallingConvention(new string[] { })]
    public virtual void Add(params __Usual[] a)
    {
        Pointer = new Pointer(5);
        // The edit window gets the same owner and project; this method does not reload the list,
        // RuleChanged does that through RefreshListView.
        new IntegretyRuleEditWindow(Owner, __Usual.op_Implicit(oProject)).Show();
        Pointer = new Pointer(6);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void RefreshListView(params __Usual[] a)
    {
        Pointer = new Pointer(5);
        cSQLConnection connection = oProject!.Connection;
        // The SQL builds readable names for the RFP and article fields, turns count_down into
        // placeholder %1 or %2, and adds every column of rfp_article_constraint (*), which
        // supplies severity and id; ORDER BY id lists rules by ascending id.
        string cQuery = "SELECT get_rfp_field_name(rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no) as rfp_field, get_article_field_name(article_flag_no, article_group_no, article_group_element_no, article_field_no) as article_field, (CASE WHEN count_down=TRUE THEN '%1' ELSE '%2' END) AS lang_count_down, * FROM rfp_article_constraint ORDER BY id";
        // The query text goes to StringMergeArray together with the two language strings, yes
        // first and then no, matching %1 and %2; the parameter array is null because the query has
        // no ? placeholders.
        SQLQuery sqlQuery = new SQLQuery(connection, global::Library.Functions.StringMergeArray(cQuery, new __Array(new __Usual[] { (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_YES"), (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO") })), (__Array)null, (__Usual)false);
        // A failed query leaves the list untouched and only closes the query; on success the rows
        // are filled before the query is closed.
        if (!((CSQLQuery)sqlQuery!).Success)
        {
            ((CSQLQuery)sqlQuery)!.Close();
        }
        else
        {
            Pointer = new Pointer(6);
            FillListView(__Usual.op_Implicit((object)sqlQuery));
            ((CSQLQuery)sqlQuery)!.Close();
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
    {
        // Double-click and Return (below) share Properties, so both act on the selected row.
        Properties();
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual OnReturnKeyDown(params __Usual[] a)
    {
        Properties();
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Properties(params __Usual[] a)
    {
        ListViewItem selectedItem = GetSelectedItem();
        // With no selected row the method returns without opening any dialog.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)selectedItem)))
        {
            return;
        }
        // The hidden id cell holds text; Val turns it into a number and the cast makes it an int,
        // e.g. "42" becomes 42.
        int id = (int)VulcanRTFuncs.Functions.Val((string)selectedItem!.GetText((__Usual)new __Symbol("ID")));
        RuleObject ruleObject = new RuleObject(id, __Usual.op_Implicit(oProject));
        RuleRunWindow ruleRunWindow = null;
        RuleRunDialog ruleRunDialog = new RuleRunDialog(__Usual.op_Implicit((object)this), __Usual.op_Implicit(ruleObject));
        // Result is 1 when the dialog ended through RunOver or RunUnder, both of which call
        // EndDialog(1); any other ending runs nothing. lReverse is true only after RunOver, so
        // CheckProject gets (id, true) for RunOver and (id, false) for RunUnder.
        if (ruleRunDialog!.Result == (__Usual)1)
        {
            ruleRunWindow = new RuleRunWindow(Owner, __Usual.op_Implicit(oProject));
            ((RuleRunWindow)ruleRunWindow!).CheckProject(id, ruleRunDialog!.lReverse);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Remove(params __Usual[] a)
    {
        Pointer = new Pointer(5);
        ListViewItem selectedItem = GetSelectedItem();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)selectedItem)))
        {
            return;
        }
        // The id is read the same way as in Properties: the ID cell text goes through Val, e.g.
        // "7" gives 7.
        int nRuleId = (int)VulcanRTFuncs.Functions.Val((string)selectedItem!.GetText((__Usual)new __Symbol("ID")));
        cSQLConnection connection = oProject!.Connection;
        // The rule id is bound to the ? placeholder from aParams rather than written into the SQL
        // text; the row is deleted at once, with no confirmation step here.
        string cQuery = "DELETE FROM rfp_article_constraint WHERE id=?";
        __Array aParams = new __Array(new __Usual[] { (__Usual)nRuleId });
        SQLQuery cSQLQuery = new SQLQuery(connection, cQuery, aParams, (__Usual)false);
        ((CSQLQuery)cSQLQuery)!.Close();
        // The query is closed before the reload, which drops the deleted row from the list.
        RefreshListView();
        Pointer = new Pointer(6);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void RuleChanged(params __Usual[] a)
    {
        // Any rule change reloads every row from the database instead of updating a single item.
        RefreshListView();
    }
}
