/*
 * Lists the yearly lifetime costs of one offered article and lets the user generate, edit or
 * delete them. Load stores the article, then BuildListView rebuilds the columns, the context menu
 * and the edit-dialog layout from the article's cost years. When no years exist, the cost types
 * come from the project data and the menu offers only generation. Otherwise they come from the
 * first year record, and the menu offers edit and delete. Each generate or delete reloads the
 * window, and Notify then recalculates the article prices and passes the event on to the owner.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Languages;


// Window for display lifetime costs
public class LifeTimeCostListWindow : DBRecordListWindow
{
    
    /// <summary>
    /// Article whose lifetime costs are shown; only Load sets it, and BuildListView stops with an
    /// error box while it is empty.
    /// </summary>
    protected OfferedArticle oOfferedArticle;
    
    /// <summary>
    /// Layout of the edit dialog used by Properties, recreated on every BuildListView: a read-only
    /// Year field followed by one price field per cost type.
    /// </summary>
    protected DynamicGUIDrawer oDialogDrawer;
    
    /// <summary>
    /// Binds the drawer's fields to the edited record; Properties passes it to the dialog together
    /// with oDialogDrawer, and both are replaced on each rebuild.
    /// </summary>
    protected GUIElementDBItemContainer oContainer;
    
    [ClipperCallingConvention(new string[] { })]
    public override void BuildListView(params __Usual[] a) {
        oDialogDrawer = new DynamicGUIDrawer();
        oContainer = new GUIElementDBItemContainer();
        // Drawer and container were already recreated above, so after this early return they stay
        // empty until a later successful build.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oOfferedArticle))) {
            new ErrorBox(__Usual._NIL, (__Usual)"LifetimeCostListWindow:BuildListView - empty offered article. Aborting filling.").Show();
            return;
        }
        aItems = oOfferedArticle.GetLifetimeCosts();
        __Array aLifetimeCostTypes;
        Vo.ProjectLibrary.ContextMenu oMenu;
        uint i;
        uint oCount;
        oMenu = new Vo.ProjectLibrary.ContextMenu((__Usual)new __Array(new __Usual[0]), __Usual.op_Implicit((object)oProject), (__Usual)4, (__Usual)1);
        // An empty list takes the project-wide cost types and offers only generation; a filled
        // list reads the types from the first year record so the columns follow the stored data.
        if (VulcanRTFuncs.Functions.Empty((__Usual)aItems)) {
            aLifetimeCostTypes = oProject.VOAppData.LifetimeCostTypes;
            oMenu.AddItem(Language.GetLang("LANG_GENERATE_LIFETIME_COSTS"), new __Symbol("GENERATELIFETIMECOSTS"), 1, true);
        }
        else {
            LifetimeCostYear oLifetimeCostYear;
            oLifetimeCostYear = ((LifetimeCostYear)__Usual.ToObject(aItems.__GetElement(0)));
            aLifetimeCostTypes = oLifetimeCostYear.CostTypes;
            oMenu.AddItem(Language.GetLang("LANG_EDIT_LIFETIME_COST"), new __Symbol("MENUCOMMANDPROPERTIES"), 1, true);
            oMenu.AddItem(Language.GetLang("LANG_DELETE"), new __Symbol("DELETEALL"), 1, true);
        }
        base.oListView.ContextMenu = __Usual.op_Implicit((object)oMenu);
        // Columns are Year, then one per cost type, then SumCost; with 3 cost types that gives 5
        // columns, which is why the type and width arrays below are sized oCount + 2.
        this.aListViewColumFields = new __Array(new __Usual[]{((__Usual)"Year")});
        this.aListViewColumNames = new __Array(new __Usual[]{((__Usual)Language.GetLang("LANG_YEAR"))});
        oDialogDrawer.Add(new __Usual[]{((__Usual)Language.GetLang("LANG_YEAR")), oContainer.bindOnlyRead(new __Usual[]{
                        __Usual.op_Implicit((object)new GUIElementNumeric(new __Usual[]{((__Usual)3), ((__Usual)0), __Usual._NIL, __Usual.op_Implicit((object)new Dimension(new __Usual[]{((__Usual)90), ((__Usual)20)}))})),
                        ((__Usual)new __Symbol("VALUE")), ((__Usual)new __Symbol("YEAR"))})});
        oCount = ((uint)(VulcanRTFuncs.Functions.ALen(aLifetimeCostTypes)));
        for (i = 1; (i <= oCount); i = (i + 1)) {
            // Unlike the plain field names Year and SumCost, a cost column is described by an
            // array naming GETCOSTFORTYPE together with the cost type.
            VulcanRTFuncs.Functions.AAdd(aListViewColumFields, (__Usual)new __Array(new __Usual[]{((__Usual)1), ((__Usual)new __Symbol("GETCOSTFORTYPE")), aLifetimeCostTypes.__GetElement((int)i - 1)}));
            VulcanRTFuncs.Functions.AAdd(aListViewColumNames, aLifetimeCostTypes.__GetElement((int)i - 1));
            // Each cost field is bound through bindMethod to CostForType with the cost type as
            // argument, using a price field spec.
            oDialogDrawer.Add(new __Usual[]{aLifetimeCostTypes.__GetElement((int)i - 1), oContainer.bindMethod(new __Usual[]{
                        __Usual.op_Implicit((object)new GUIElementNumeric(new __Usual[]{__Usual._NIL, __Usual._NIL, __Usual.op_Implicit((object)new priceFieldSpec()), __Usual.op_Implicit((object)new Dimension(new __Usual[]{((__Usual)90), ((__Usual)20)}))})),
                        ((__Usual)new __Symbol("VALUE")), ((__Usual)"CostForType"), aLifetimeCostTypes.__GetElement((int)i - 1)})});
        }
        VulcanRTFuncs.Functions.AAdd(aListViewColumFields, (__Usual)"SumCost");
        VulcanRTFuncs.Functions.AAdd(aListViewColumNames, (__Usual)Language.GetLang("LANG_SUM"));
        aListViewColumType = VulcanRTFuncs.Functions.ArrayCreate(((uint)((oCount + 2))));
        aListViewColumWidth = VulcanRTFuncs.Functions.ArrayCreate(((uint)((oCount + 2))));
        // Every column first gets type Price and width 8, then the Year column is switched to N;
        // with 3 types the type array becomes N, Price, Price, Price, Price.
        VulcanRTFuncs.Functions.AFill(new __Usual[]{((__Usual)aListViewColumType), (__Usual)"Price"});
        VulcanRTFuncs.Functions.AFill(new __Usual[]{((__Usual)aListViewColumWidth), (__Usual)8});
        aListViewColumType.__SetElement((__Usual)"N", 0);
        // Old columns are dropped before the base class builds new ones from these arrays, since
        // Load calls this method again after each change.
        this.DeleteAllColumns();
        base.BuildListView();
    }
    
    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a) {
        // Delete ignores the selection and removes all cost years of the article.
        this.DeleteAll();
    }
    
    /// <summary>
    /// Opening a row shows the edit dialog for that record.
    /// </summary>
    public override void DoOpen(DBRecord oItem) {
        this.Properties(oItem);
    }
    
    [ClipperCallingConvention(new string[] { })]
    public override void DeleteAll(params __Usual[] a) {
        // Does nothing on an empty list; after confirmation it deletes, reloads so the menu
        // switches back to generation, and sends UPDATE.
        if ((!VulcanRTFuncs.Functions.Empty((__Usual)aItems))) {
            if (Library.Functions.YesNoBox("", Language.GetLang("LANG_CONFIRM_DELETE_LIFETIME_COST"), (Window)this)) {
                oOfferedArticle.DeleteLifetimeCosts();
                this.Load(oOfferedArticle);
                this.Notify((__Usual)new __Symbol("UPDATE"));
            }
        }
    }
    
    [ClipperCallingConvention(new string[] { })]
    public override void GenerateLifetimeCosts(params __Usual[] a) {
        // Generation only runs while no years exist, so existing costs must be deleted first.
        if ((!VulcanRTFuncs.Functions.Empty((__Usual)aItems))) {
            Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_DELETE_LIFETIME_COSTS_FIRST"), (Window)this);
            return;
        }
        __Array aLifetimeCostTypes;
        DynamicGUIDrawer oDrawer;
        uint oCount;
        uint i;
        oDrawer = new DynamicGUIDrawer();
        GUIElement oAO;
        // Year count field with 3 digits and no decimals, prefilled with the tender article's
        // lifetime.
        oAO = new GUIElementNumeric(new __Usual[]{((__Usual)3), ((__Usual)0), __Usual._NIL, __Usual.op_Implicit((object)new Dimension(new __Usual[]{((__Usual)90), ((__Usual)20)}))});
        oAO.DefaultVal = ((__Usual)oOfferedArticle.TenderArticle.Lifetime);
        oDrawer.Add(new __Usual[]{((__Usual)Language.GetLang("LANG_YEAR")), __Usual.op_Implicit((object)oAO)});
        aLifetimeCostTypes = oProject.VOAppData.LifetimeCostTypes;
        oCount = ((uint)(VulcanRTFuncs.Functions.ALen(aLifetimeCostTypes)));
        // One optional default price per project cost type, so the dialog values are ordered as
        // years, then type 1, type 2 and so on.
        for (i = 1; (i <= oCount); i = (i + 1)) {
            oDrawer.Add(new __Usual[]{((__Usual)(Language.GetLang("LANG_DEFAULT_VALUE") + " - " + aLifetimeCostTypes.__GetElement((int)i - 1)))
                        , __Usual.op_Implicit((object)new GUIElementNumeric(new __Usual[]{__Usual._NIL, __Usual._NIL, __Usual.op_Implicit((object)new priceFieldSpec()), __Usual.op_Implicit((object)new Dimension(new __Usual[]{((__Usual)90), ((__Usual)20)}))}))});
        }
        DynamicGUIDialog oDialog;
        __Array aValues;
        int iYears;
        // A Result of 1 means the user accepted; any other result leaves everything unchanged.
        oDialog = new DynamicGUIDialog(new __Usual[]{__Usual.op_Implicit((object)this), ((__Usual)1), ((__Usual)Language.GetLang("LANG_GENERATE_LIFETIME_COSTS")), __Usual.op_Implicit((object)oDrawer)});
        oDialog.Show();
        if ((((DialogWindow)oDialog).Result == (__Usual)1)) {
            aValues = oDialog.Values;
            iYears = ((int)(aValues.__GetElement(0)));
            // A count of zero or less shows a notice and reopens this dialog recursively; the
            // return keeps this outer call from going on with the bad value.
            if ((iYears <= 0)) {
                Library.Functions.InformationBox("", Language.GetLang("LANG_LIFETIME_COST_YEARS_MUST_BE_AT_LEAST_ONE_YEAR"), (Window)this);
                this.GenerateLifetimeCosts();
                return;
            }
            // The database function creates the cost rows for the article and the year count; if
            // it fails, nothing is reloaded.
            CSQLQuery oSQLQuery = new Vo.Library.SQLQuery(((ProjectBase)oProject).Connection, "SELECT generate_lifetimecost(?,?)", new __Array(new __Usual[] {
                (__Usual)((DBRecord)oOfferedArticle).ID, 
                ((__Usual)iYears)}), (__Usual)false);
            if (!oSQLQuery.Success) {
                oSQLQuery.Close();
                return;
            }
            oSQLQuery.Close();
            for (i = 1; (i <= oCount); i = (i + 1)) {
                // Element i of the 0-based values array is default i, because element 0 holds the
                // years; for i = 1 it reads the second dialog value, the first type's default.
                // Empty defaults are skipped, leaving the prices the database function set.
                if ((!VulcanRTFuncs.Functions.Empty(aValues.__GetElement((int)(i + 1) - 1)))) {
                    // The update has no year condition, so it sets the price of that type in every
                    // generated year of the article.
                    oSQLQuery = new Vo.Library.SQLQuery(((ProjectBase)oProject).Connection, "UPDATE article_lifetime_cost SET price=? WHERE offered_article_id=? AND type=?", new __Array(new __Usual[] {
                        aValues.__GetElement((int)(i + 1) - 1), 
                        (__Usual)((DBRecord)oOfferedArticle).ID, 
                        aLifetimeCostTypes.__GetElement((int)i - 1)}), (__Usual)false);
                    // A failed update stops here, so earlier updates remain in the database but
                    // the list is not reloaded.
                    if (!oSQLQuery.Success) {
                        oSQLQuery.Close();
                        return;
                    }
                    oSQLQuery.Close();
                }
            }
            // Reloading rebuilds columns and menu, which now switch to the edit and delete
            // entries.
            this.Load(oOfferedArticle);
            this.Notify((__Usual)new __Symbol("UPDATE"));
        }
    }
    
    /// <summary>
    /// Rebuilds the columns on every load because the cost types depend on the article's stored
    /// years.
    /// </summary>
    public override bool Load(OfferedArticle oItem) {
        oOfferedArticle = oItem;
        this.BuildListView();
        this.RefreshListView();
        return true;
    }
    
    [ClipperCallingConvention(new string[] { "sEvent" })]
    public override __Usual Notify(params __Usual[] a) {
        // The event is the first argument, or NIL when none is passed.
        __Usual sEvent = default;
        if ((a != null)
                    && (a.Length > 0)) {
            sEvent = a[0];
        }
        // Prices are recalculated for every event before it is forwarded to the owner.
        oOfferedArticle.UpdatePrices();
        // The owner receives the event with this window as the second argument, but only if it has
        // a NOTIFY method.
        if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "NOTIFY")) {
            VulcanRTFuncs.Functions.Send(new __Usual[] {
                Owner, 
                (__Usual)new __Symbol("NOTIFY"), 
                sEvent, 
                __Usual.op_Implicit((object)this)});
        }
        return __Usual._NIL;
    }
    
    [ClipperCallingConvention(new string[] { })]
    public override DBRecord MenuCommandProperties(params __Usual[] a) {
        // Passing null makes Properties fall back to the selected row.
        return this.Properties(null);
    }
    
    public override DBRecord Properties(DBRecord oItem) {
        DynamicDrawerDBRecordDialog oDialog;
        // With neither an argument nor a selection, no dialog appears and the empty item is
        // returned.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oItem))) {
            oItem = this.GetSelectedDBRecord();
        }
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oItem))) {
            oDialog = new DynamicDrawerDBRecordDialog(new __Usual[] {
                    __Usual.op_Implicit((object)this), 
                    __Usual.op_Implicit((object)oDialogDrawer), 
                    __Usual.op_Implicit((object)oContainer), 
                    __Usual.op_Implicit((object)oItem), 
                    ((__Usual)Language.GetLang("LANG_LIFETIME_COST"))});
            oDialog.Show();
            // After the dialog is accepted, the owner is notified and the edited row in the list
            // is updated.
            if ((((DialogWindow)oDialog).Result == (__Usual)1)) {
                this.Notify((__Usual)new __Symbol("UPDATE"), __Usual.op_Implicit((object)oItem));
                ((DBRecordListWindowCommon)this)._UpdateItem(oItem, new __Symbol("UPDATE"));
            }
        }
        return oItem;
    }
}
