/*
 * Shows a tender's offered articles as a flat list whose columns come from the database at each
 * load. Load first asks one database function for the column layout, fills the four column arrays
 * and a matching alias list, and builds the list view. It then runs the data function with that
 * alias list and fills the rows. The option pane above the list picks the mode and reloads through
 * Reload, and the tender passed to Load is kept so Reload can repeat it.
 */
using System;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Runtime;
using Torvoza.Galtenix.SQL;
using Domain;
using Tender = Torvoza.Galtenix.Classes.Tender;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Languages;
using System.Windows.Forms.Integration;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderOfferedArticlesOverviewWindow : Vo.Library.ListWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject): the project its queries run on, and the option pane Load reads (pane 1, over
	/// the list in pane 2, as ConsignationEquipmentSearchWindow places its option pane).
	/// </summary>
	public TenderOfferedArticlesOverviewWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// oProject is null when the second argument is missing or not a Project.
		oProject = args.Length > 1 ? Vulcan.__Usual.ToObject(args[1]) as Project : null;
		oOption = new TenderOfferedArticlesOptionOverviewWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
		this.SetPaneClient(__Usual.op_Implicit(oOption), 1);
		this.SetPaneSize(__Usual.op_Implicit(new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), 50)), 1);
	}


    #region Protected Instance variables
    protected Tender oTender;
    protected Project oProject;
    protected TenderOfferedArticlesOptionOverviewWindow oOption;
    #endregion

    [ClipperCallingConvention(new string[] { })]
    public virtual void Reload(params Vulcan.__Usual[] a)
    {
        this.Load(oTender, true);
    }

    public virtual Boolean Load(DBItem oItem, Boolean lForceReload)
    {
        Vo.Library.SQLQuery oSQLConn;
        string cNewOption;
        string cExtraInfo;
        int nFieldCount;
        string _cSQLStat;
        oTender = (Tender)oItem;
        // Columns are cleared before any query runs, so a failed query leaves the list without
        // columns.
        this.DeleteAllColumns();
        cNewOption = "";
        // The mode comes from comparing the chosen button's caption with the localized text, so
        // the two captions must match. "sum" is sent only when the price-times-quantity button is
        // chosen.
        if (oOption.oRBG.TextValue == (__Usual)Language.GetLang("LANG_SHOW_ONLY_PRICE_X_QUANTITY"))
            cNewOption = "sum";
        cExtraInfo = "";
        nFieldCount = 1;
        oSQLConn =
            new Vo.Library.SQLQuery(oProject.Connection,
                         @"SELECT * FROM get_flat_offered_articles_for_tender_columns(?, ?)",
                         new Vulcan.__Array(new __Usual[] { oTender.ID, cNewOption }), false);
        if (!(oSQLConn.Success))
        {
            oSQLConn.Close();
            return false;
        }
        aListViewColumFields = new Vulcan.__Array(new __Usual[0]);
        aListViewColumNames = new Vulcan.__Array(new __Usual[0]);
        aListViewColumWidth = new Vulcan.__Array(new __Usual[0]);
        aListViewColumType = new Vulcan.__Array(new __Usual[0]);
        // Each metadata row adds one column and one typed alias entry. Example: rows (article_no,
        // C), (qty, N) and (price, P) give " as t(article_no text, qty int4, price numeric)". Any
        // code other than C or N maps to numeric.
        cExtraInfo = @" as t(";
        while (!(oSQLConn.EOF))
        {
            VulcanRTFuncs.Functions.AAdd(aListViewColumFields, Library.Functions.FromDBToString(oSQLConn.FieldGetByName("db_name")));
            VulcanRTFuncs.Functions.AAdd(aListViewColumNames, Library.Functions.FromDBToString(oSQLConn.FieldGetByName("name")));
            VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, Library.Functions.FromDBToInt(oSQLConn.FieldGetByName("col_width")));
            VulcanRTFuncs.Functions.AAdd(aListViewColumType, Library.Functions.FromDBToString(oSQLConn.FieldGetByName("data_type")));

            if (nFieldCount > 1)
                cExtraInfo = cExtraInfo + @", ";
            cExtraInfo = cExtraInfo + Library.Functions.FromDBToString(oSQLConn.FieldGetByName("db_name"));
            if (Library.Functions.FromDBToString(oSQLConn.FieldGetByName("data_type")) == @"C")
                cExtraInfo = cExtraInfo + @" text";
            else if (Library.Functions.FromDBToString(oSQLConn.FieldGetByName("data_type")) == @"N")
                cExtraInfo = cExtraInfo + @" int4";
            else
                cExtraInfo = cExtraInfo + @" numeric";

            oSQLConn.Skip(1);
            nFieldCount += 1;
        }
        cExtraInfo = cExtraInfo + @")";
        oSQLConn.Close();

        // This must run after the column arrays are filled, since the list view is built from
        // them.
        BuildListView();

        _cSQLStat = @"SELECT * FROM get_flat_offered_articles_for_tender(?,?) " + cExtraInfo;
        __Array aArgs = new Vulcan.__Array(new __Usual[] { oTender.ID, cNewOption });
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTender.SubGroupFilter)))
        {
            // With a subgroup filter set, a WHERE clause is added and the filter's ID is passed as
            // the third argument.
            _cSQLStat += @" WHERE article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
            VulcanRTFuncs.Functions.AAdd(aArgs, oTender.SubGroupFilter.ID);
        }
        oSQLConn = new Vo.Library.SQLQuery(oProject.Connection, _cSQLStat, aArgs, false);

        if (!oSQLConn.Success)
        {
            oSQLConn.Close();
            return false;
        }
        FillListView(__Usual.op_Implicit(oSQLConn), true);
        oSQLConn.Close();
        return true;
    }
}
