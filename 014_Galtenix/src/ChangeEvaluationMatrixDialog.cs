/*
 * Lets the user edit the evaluation criteria and weights of one tender article, kept as rows of
 * tender_article_evaluation_matrix_criteria. InitializeSettings stores the article in oTA and sets
 * the table, columns, row filter and buttons for the inherited table editor. Every other method
 * reads oTA's ID and its tender's ID, so it must run first. Add inserts one row from an input
 * dialog, and Copy, CopyStandard and CopyTo call database functions that copy matrices. EndDialog
 * warns before closing when the weights add up to less than 1.
 */
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using TableEditorDialog = renraVo.TableEditorDialog;

public class ChangeEvaluationMatrixDialog : TableEditorDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
	public ChangeEvaluationMatrixDialog(params Vulcan.__Usual[] args) : base(args) { }
    /// <summary>
    /// Set only in InitializeSettings, and every SQL call here reads oTA.ID and oTA.Tender.ID from
    /// it.
    /// </summary>
    protected TenderArticle oTA;
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void Add(params Vulcan.__Usual[] a)
    {
#pragma warning disable 219
        DynamicGUIDialog oDialog;
        string cValuesFields = "";
        SQLQuery cResult;
        // The input dialog takes its field labels and types from the settings, so the user types
        // one value per column in the order criteria, weight.
        oDialog = new DynamicGUIDialog(Vulcan.__Usual.op_Implicit((object)this), 1, Language.GetLang("LANG_ADD"), aListViewColumNames, aColumnTypes, (Vulcan.__Array)null, true, aColumnWidth);
        oDialog.Show();
        if (oDialog.Result == 1)
        {
            // Builds the column list and placeholders. With the fields {criteria, weight}, the
            // first loop adds "criteria, ", and the next line closes it as " (criteria, weight,
            // tender_id, article_id) VALUES (".
            cValuesFields = " (";
            {
                var FORVAR__1 = VulcanRTFuncs.Functions.ALen(aListViewColumFields);
                for (uint i = 1; i <= FORVAR__1 - 1; i++)
                {
                    cValuesFields = cValuesFields + aListViewColumFields[(int) i - 1 ] + ", ";
                }
            }
            cValuesFields = cValuesFields + aListViewColumFields[(int) VulcanRTFuncs.Functions.ALen(aListViewColumFields) - 1 ] + ", tender_id, article_id) VALUES (";
            {
                var FORVAR__2 = VulcanRTFuncs.Functions.ALen(aListViewColumFields);
                // Adds one "?, " for each field but the last. The closing "?,?,?)" then covers the
                // last field plus tender_id and article_id, giving four placeholders for two
                // fields.
                for (uint i = 1; i <= FORVAR__2 - 1; i++)
                {
                    cValuesFields = cValuesFields + "?, ";
                }
            }
            cValuesFields = cValuesFields + "?,?,?)";
            var Values = oDialog.Values;
            // Because the arrays here are read from index 0, Values[1] is the weight. Any value
            // outside 0 to 1, ends included, shows an error and inserts nothing.
            if (Values[1] < 0 || Values[1] > 1)
            {
                new ErrorBox(Vulcan.__Usual.op_Implicit(this), Language.GetLang("LANG_WEIGHT_BETWEEN_0_1")).Show();
            }
            else
            {
                // Appended in the same order as the trailing tender_id, article_id columns, so
                // each value meets its placeholder.
                VulcanRTFuncs.Functions.AAdd(Values, oTA.Tender.ID);
                VulcanRTFuncs.Functions.AAdd(Values, oTA.ID);
                // The user's values are bound as parameters, and only the table name is joined
                // into the SQL text.
                cResult = new SQLQuery(oProject.Connection, "INSERT INTO " + cTableName + cValuesFields, Values, false);
                cResult.Close();
                this.RefreshListView();
            }
        }
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Copy(params Vulcan.__Usual[] a)
    {
#pragma warning disable 219
        ListSelectorDialog oDialog;
        SQLQuery cResult;
        SQLQuery cSQLQuery;
        // Offers as sources only the tender articles that already have at least one criteria row,
        // across all tenders, sorted by tender name and article number.
        cSQLQuery = new SQLQuery(oProject.Connection, "SELECT t.name as tender_name, ta.name, a.article_func_no, ta.tender_id, ta.article_id FROM tender_article ta, tender t, article a WHERE ta.tender_id=t.tender_id AND ta.article_id=a.article_id AND EXISTS (SELECT * FROM tender_article_evaluation_matrix_criteria e WHERE ta.tender_id=e.tender_id AND ta.article_id=e.article_id) ORDER BY t.name, a.article_func_no;", null);

        if (cSQLQuery.Success)
        {
            oDialog = new ListSelectorDialog(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));
#pragma warning restore 219
            // tender_id and article_id get empty headings and zero width, so they stay hidden but
            // can still be read from the selected item.
            oDialog.ListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] {"tender_name", "article_func_no", "name", "tender_id", "article_id"});
            oDialog.ListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {Language.GetLang("LANG_TENDER"), Language.GetLang("LANG_ARTICLE_NO"), Language.GetLang("LANG_NAME"), "", ""});
            oDialog.ListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] {10, 8, 10, 0, 0});
            oDialog.BuildListView();
            oDialog.FillListView(cSQLQuery);
            cSQLQuery.Close();
            oDialog.Show(3);
        }
        else
        {
            // If the query fails, the method returns without showing a selector.
            cSQLQuery.Close();
            return;
        }
        if (oDialog.Result == 1)
        {
            var oItem = oDialog.GetSelectedItem;
            if (!VulcanRTFuncs.Functions.Empty(oItem))
            {
                // Here the selected item's article and tender IDs come first and the current
                // article's IDs last. CopyTo passes the current pair first, the reverse order.
                cResult = new SQLQuery(oProject.Connection, "SELECT copy_evaluation_matrix(?,?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] {oItem.GetValue(new Vulcan.__Symbol("ARTICLE_ID")), oItem.GetValue(new Vulcan.__Symbol("TENDER_ID")) ,  oTA.ID,oTA.Tender.ID}), false);
                cResult.Close();
                this.RefreshListView();
            }
        }
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CopyStandard(params Vulcan.__Usual[] a)
    {
#pragma warning disable 219
        SQLQuery cResult;
        // Uses only the current article and tender IDs. The list is refreshed only when the call
        // succeeds, but the query is closed either way.
        cResult = new SQLQuery(oProject.Connection, "SELECT copy_standard_evaluation_matrix(?,?)", new Vulcan.__Array(new Vulcan.__Usual[] {oTA.ID,oTA.Tender.ID}), false);
        if (cResult.Success)
        {
            this.RefreshListView();
        }
        cResult.Close();
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CopyTo(params Vulcan.__Usual[] a)
    {
#pragma warning disable 219
        ListSelectorDialog oDialog;
        SQLQuery cSQLQuery;
        // Lists every other article of the same tender, leaving out the current article.
        cSQLQuery = new SQLQuery(oProject.Connection, "SELECT article_func_no, ta.name, ta.article_id FROM tender_article ta join article using (article_id) WHERE ta.tender_id=? AND article_id != ?", new Vulcan.__Array(new Vulcan.__Usual[] {oTA.Tender.ID, oTA.ID}), false);
        if (!cSQLQuery.Success)
        {
            cSQLQuery.Close();
            return;
        }
        oDialog = new ListSelectorDialog(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject), 300, 400);
#pragma warning restore 219
        oDialog.Caption = Language.GetLang("LANG_REPORT_TENDER_ARTICLES");
        // Checkboxes allow several target articles to be picked in one go.
        oDialog.CheckBoxes = true;
        oDialog.ListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] {"article_func_no", "name", "article_id"});
        oDialog.ListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {Language.GetLang("LANG_ARTICLE_NO"), Language.GetLang("LANG_NAME"), ""});
        oDialog.ListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] {10, 15, 0});
        oDialog.BuildListView();
        oDialog.FillListView(cSQLQuery);
        cSQLQuery.Close();
        oDialog.Show(3);
        if (oDialog.Result == 1)
        {
            var aItems = oDialog.GetSelectedValues(new Vulcan.__Symbol("ARTICLE_ID"));
            uint FORVAR__3 = VulcanRTFuncs.Functions.ALen(aItems);
            for (uint i = 1; i <= FORVAR__3; i++)
            {
                // Val turns each selected ID string into a number, and empty or zero results are
                // skipped. Each remaining article gets its own copy call, with the current tender
                // passed in both tender positions.
                if (!VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.Val((string)aItems[(int) i - 1 ])))
                {
                    SQLQuery cResult;
                    cResult = new SQLQuery(oProject.Connection, "SELECT copy_evaluation_matrix(?,?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] {oTA.ID, oTA.Tender.ID, VulcanRTFuncs.Functions.Val((string)aItems[(int) i - 1 ]), oTA.Tender.ID}), false);
                    cResult.Close();
                }
            }
        }
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "n" })]
    public override Vulcan.__Usual EndDialog(params Vulcan.__Usual[] a)
    {
#pragma warning disable 219
        SQLQuery cResult;
        // The close code is the first argument, or NIL when none was given.
        Vulcan.__Usual n = a != null && a.Length > 0 ? a[0] : Vulcan.__Usual._NIL;
        // sum() returns NULL when the article has no criteria, and the Empty check below catches
        // that case.
        cResult = new SQLQuery(oProject.Connection, "SELECT sum(weight) FROM tender_article_evaluation_matrix_criteria WHERE article_id=? AND tender_id=?", new Vulcan.__Array(new Vulcan.__Usual[] {oTA.ID, oTA.Tender.ID}), false);
        if (cResult.Success)
        {
            // The prompt appears for no rows or a total below 1. For example, weights 0.4 and 0.5
            // give 0.9, which asks for confirmation. Answering no returns early, so the dialog
            // stays open. Totals of 1 or more close without a prompt.
            if (VulcanRTFuncs.Functions.Empty(cResult.FieldGet(1)) || cResult.FieldGetDecimal(1) < 1)
            {
                if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM"), Language.GetLang("LANG_ERROR_EVALUTION_WEIGHT_TO_LOW"), this))
                    return Vulcan.__Usual._NIL;
            }
        }
        // If the sum query fails, no warning is shown and the dialog closes as normal. The WPF
        // start's host (IVulcanDialog) is told the result first, as the other hosted dialogs do.
        DialogClosingEvent?.Invoke(this, (int)n);
        base.EndDialog(n);
        return Vulcan.__Usual._NIL;
    }
    protected override void InitializeSettings(DBItem oItem)
    {
        // The base class passes a DBItem, which is cast straight to TenderArticle.
        this.oTA = (TenderArticle)(object) oItem;
        cTableName = "tender_article_evaluation_matrix_criteria";
        cIdAttr = "id";
        aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] { "criteria", "weight"});
        aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {Language.GetLang("LANG_CRITERIA"), Language.GetLang("LANG_WEIGHT")});
        aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] {15, 10});
        aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] {"", "N", ""});
        aColumnTypes = new Vulcan.__Array(new Vulcan.__Usual[] {"C", "N"});
        // Despite the field's name, this is a WHERE clause that limits the listed rows to the
        // current tender and article. The IDs are written into it as text.
        cOrderField = " WHERE tender_id=" + VulcanRTFuncs.Functions.AsString(oTA.Tender.ID) + " AND article_id=" + VulcanRTFuncs.Functions.AsString(oTA.ID) + "";
        aColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] {250, 50});
        // Each entry pairs a symbol such as ADD or COPYTO with its translated label. The symbols
        // match the method names of this class and its base.
        aButtons = new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Symbol("ADD"), Language.GetLang("LANG_NEW")}), new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Symbol("REMOVE"), Language.GetLang("LANG_DELETE")}), new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Symbol("PROPERTIES"), Language.GetLang("LANG_EDIT")}), new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Symbol("COPYSTANDARD"), Language.GetLang("LANG_COPY_FROM_STANDARD")}), new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Symbol("COPYTO"), Language.GetLang("LANG_COPY_TO")}), new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Symbol("COPY"), Language.GetLang("LANG_COPY_FROM_ARTICLE")}), new Vulcan.__Array(new Vulcan.__Usual[] {new Vulcan.__Symbol("ENDDIALOG"), Language.GetLang("LANG_CLOSE")})});
    }
}
