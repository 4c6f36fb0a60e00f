/*
 * Shows and edits data for offered articles and offers through three windows.
 * LifeTimeCostListWindow lists one row per lifetime-cost year of an offered article, with a Year
 * column, one column per cost type and a sum column. Load stores the article and rebuilds the
 * columns, the context menu and the edit dialog layout before refreshing. Generating, editing and
 * deleting each end by reloading or updating the list and calling Notify, which recalculates the
 * article's prices and passes the event to the owner. OfferChooseOccurrencesDialog embeds an
 * OfferChooseAOWin below a 40-pixel strip, loads the offer's occurrences into it as ticked rows,
 * and keeps the ticked ones when OK is pressed.
 */
using System.Reflection;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo;
using Vo.Library;
using Domain;
using Offer = Torvoza.Galtenix.Classes.Offer;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;


/// <summary>
/// Everything shown here depends on oOfferedArticle, which only Load assigns; Notify calls
/// UpdatePrices on it without an emptiness check.
/// </summary>
public class LifeTimeCostListWindow : DBRecordListWindow
{
	public LifeTimeCostListWindow(params Vulcan.__Usual[] args) : base(args) { }


    protected OfferedArticle oOfferedArticle;
    /// <summary>
    /// These are built in BuildListView and reused by Properties for the edit dialog, so the
    /// dialog's fields always match the columns of the last build.
    /// </summary>
    protected DynamicGUIDrawer oDialogDrawer;
    protected GUIElementDBItemContainer oContainer;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })] public override void BuildListView(params __Usual[] a)
    {
        oDialogDrawer = new DynamicGUIDrawer();
        oContainer = new GUIElementDBItemContainer();
        // With no article, only the error box is shown; columns, menu and aItems stay as they
        // were.
        if( Functions.Empty(__Usual.op_Implicit(oOfferedArticle)) ) {
            new ErrorBox( __Usual._NIL, "LifetimeCostListWindow:BuildListView - empty offered article. Aborting filling." ).Show();
        } else {
        
            aItems = oOfferedArticle.GetLifetimeCosts();
            ContextMenu myContextMenu = new ContextMenu( new __Array(), Vulcan.__Usual.op_Implicit(oProject), 4, 1 );
            __Array aCostTypes;
            // If there are no years yet, the cost types come from the project settings and the
            // menu offers only generation. Otherwise they come from the first year's CostTypes and
            // the menu offers edit and delete-all, so every year is assumed to carry the same
            // types.
            if( Functions.Empty( aItems )) {
                aCostTypes = oProject.VOAppData.LifetimeCostTypes;
                myContextMenu.AddItem( Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATE_LIFETIME_COSTS"), new __Symbol("GENERATELIFETIMECOSTS"), 1, true );
            } else {
                LifetimeCostYear item = (LifetimeCostYear)__Usual.ToObject(aItems.__GetElement(0));
                aCostTypes = item.CostTypes;
                myContextMenu.AddItem( Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT_LIFETIME_COST"), new __Symbol("MENUCOMMANDPROPERTIES"), 1, true );
                myContextMenu.AddItem( Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), new __Symbol("DELETEALL"), 1, true );
            }
            oListView.ContextMenu = myContextMenu;
            aListViewColumFields = new __Array(new __Usual[] {"Year"} );
            aListViewColumNames = new __Array(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_YEAR") });
            // The year is shown read-only in the edit dialog, so only the costs can be changed.
            oDialogDrawer.Add( new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_YEAR"), oContainer.bindOnlyRead( new __Usual[] { Vulcan.__Usual.op_Implicit(new GUIElementNumeric( new __Usual[] { 3, 0, __Usual._NIL, new Dimension( 90, 20 ) } )), new __Symbol("VALUE"), new __Symbol("YEAR") }) } );
            for( uint i=1; i <= Functions.ALen( aCostTypes ); i++ ) {
                // Cost type i becomes list column i+1 and dialog field i+1. The list reads it
                // through GETCOSTFORTYPE, and the dialog binds the same type through CostForType.
                Functions.AAdd( aListViewColumFields, new __Array( new __Usual[] { 1, new __Symbol("GETCOSTFORTYPE"), aCostTypes.__GetElement( (int)i - 1 ) } ) );
                Functions.AAdd( aListViewColumNames, aCostTypes.__GetElement( (int)i - 1 ) );
                oDialogDrawer.Add( new __Usual[] { aCostTypes.__GetElement( (int)i - 1 ), oContainer.bindMethod( new __Usual[]{ __Usual.op_Implicit(new GUIElementNumeric( new __Usual[] { __Usual._NIL, __Usual._NIL, new priceFieldSpec(), new Dimension( 90, 20 ) } )), new __Symbol("VALUE"), "CostForType", aCostTypes.__GetElement( (int)i - 1 ) } ) } );
            }
            Functions.AAdd( aListViewColumFields, "SumCost" );
            Functions.AAdd( aListViewColumNames, Torvoza.Galtenix.Language.Language.GetLang("LANG_SUM") );
            // Each column array holds Year, the cost types and SumCost. For example, 3 cost types
            // give 5 columns, all of type Price with width 8, and the Year column is then switched
            // to N.
            aListViewColumType = Functions.ArrayCreate( Functions.ALen(aCostTypes) + 2);
            aListViewColumWidth = Functions.ArrayCreate( Functions.ALen(aCostTypes) + 2);
            Functions.AFill( new __Usual[] { aListViewColumType, "Price" } );
            Functions.AFill( new __Usual[] { aListViewColumWidth, 8 } );
            aListViewColumType.__SetElement( "N", 0 );
            // Old columns are removed first so that a rebuild after Load does not stack a new set
            // onto the previous one.
            this.DeleteAllColumns();
            base.BuildListView();
        }
    }

    /// <summary>
    /// Delete does not act on the selection; it removes every lifetime-cost year of the article,
    /// after confirmation.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })] public override void Delete(params __Usual[] a)
    {
        this.DeleteAll();
    }

    public override void DoOpen( DBRecord oItem )
    {
        Properties( oItem );
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual void DeleteAll(params __Usual[] a)
    {
        // Nothing happens when there are no years. After confirmation, Load rebuilds the list, so
        // the menu switches back to generation.
        if( !Functions.Empty( aItems ) ) {
            if( Library.Functions.YesNoBox( "", Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_LIFETIME_COST"), this ) ) {
                oOfferedArticle.DeleteLifetimeCosts();
                Load(oOfferedArticle);
                Notify(new __Symbol("UPDATE"));
            }
        }
    }


    [Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual void GenerateLifetimeCosts(params __Usual[] a)
    {
        // Generation is refused while any year exists, so rows for an article are never generated
        // twice.
        if( !Functions.Empty( aItems ) ) {
            Library.Functions.ErrorMsgBox( "", Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_LIFETIME_COSTS_FIRST"), this );
        } else {
            DynamicGUIDrawer Drawer = new DynamicGUIDrawer();
            GUIElement control = new GUIElementNumeric( new __Usual[] { 3, 0, __Usual._NIL, new Dimension( 90, 20 ) } );
            // The number of years defaults to the tender article's lifetime.
            control.DefaultVal = oOfferedArticle.TenderArticle.Lifetime;
            Drawer.Add( new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_YEAR"), Vulcan.__Usual.op_Implicit(control) } );
            __Array aCostTypes = oProject.VOAppData.LifetimeCostTypes;
            // Dialog value 0 is the number of years, and value i is the default price for cost
            // type i-1. The loop further down relies on this offset.
            for( uint i = 1; i <= Functions.ALen( aCostTypes ); i++ ) {
                Drawer.Add( new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_DEFAULT_VALUE") + " - " + aCostTypes.__GetElement( (int)i - 1 ), 
                        __Usual.op_Implicit(new GUIElementNumeric( new __Usual[] { 
                            __Usual._NIL, 
                            __Usual._NIL, 
                            new priceFieldSpec(), 
                            new Dimension (90, 20) } ))});
            }
            DynamicGUIDialog ThisDialog = new DynamicGUIDialog( this, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATE_LIFETIME_COSTS"), Vulcan.__Usual.op_Implicit(Drawer));
            ThisDialog.Show();
            if( ThisDialog.Result == 1 ) {
                __Array aResult;
                aResult = ThisDialog.Values;
                int years = (int)aResult.__GetElement(0);
                // A value of zero or below shows a message and reopens the whole dialog by
                // recursion, so it repeats until the user enters a positive number or cancels.
                if (!(years > 0 )) {
                    Library.Functions.InformationBox("", Torvoza.Galtenix.Language.Language.GetLang("LANG_LIFETIME_COST_YEARS_MUST_BE_AT_LEAST_ONE_YEAR"),this);
                    GenerateLifetimeCosts();
                } else {
                    // The database function generate_lifetimecost creates the rows for this
                    // article and number of years. On failure the method returns without reloading
                    // or notifying.
                    SQLQuery query = new SQLQuery(oProject.Connection, "SELECT generate_lifetimecost(?,?)", new __Array( new __Usual[] { oOfferedArticle.ID, years } ), false );
                    if( !query.Success ) {
                        query.Close();
                        return;
                    }
                    query.Close();
                    for( uint i = 1; i <= Functions.ALen( aCostTypes ); i++ ) {
                        // Empty defaults are skipped. A filled default overwrites the price of
                        // that type in every year of the article, because the UPDATE does not
                        // filter by year. For example, 5 years with 100 entered for the second
                        // type set all 5 prices of that type to 100.
                        if( !Functions.Empty( aResult.__GetElement( (int)i ) ) ) {
                            query = new SQLQuery( oProject.Connection, "UPDATE article_lifetime_cost SET price=? WHERE offered_article_id=? AND type=?"
                                , new __Array( new __Usual[] { aResult.__GetElement( (int)i ), oOfferedArticle.ID, aCostTypes.__GetElement( (int)i - 1 ) } ), false );
                            if( !query.Success ) {
                                query.Close();
                                return;
                            }
                            query.Close();
                        }
                    }
                    Load(oOfferedArticle);
                    Notify(new __Symbol("UPDATE"));
                }
            }
        }
    } 
    
    /// <summary>
    /// The article is stored before BuildListView, which reads it. The method always returns true.
    /// </summary>
    public virtual bool Load(OfferedArticle oItem)
    {
        bool result;
        oOfferedArticle = oItem;
        BuildListView();
        RefreshListView();
        result = true;
        return result;
    }
    
    /// <summary>
    /// Only the first argument is read, so the record that Properties passes as a second argument
    /// is dropped. The owner receives the event plus this window.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent" })] public override __Usual Notify(params __Usual[] a)
    {
        __Usual sEvent = __Usual._NIL;
        if( a!=null && a.Length>0 ){
            sEvent = a[0];
        }
        __Usual result;
        // Prices on the article are recalculated before the owner is told, so the owner sees
        // updated totals.
        oOfferedArticle.UpdatePrices();
        if( Functions.IsMethod( __Usual.ToObject(this.Owner), "NOTIFY" ) )
            Functions.Send( this.Owner, new __Symbol("NOTIFY"), sEvent, this );
        result = __Usual._NIL;
        return result;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual DBRecord MenuCommandProperties(params __Usual[] a)
    {
        // With null, Properties falls back to the selected row.
        DBRecord oItem = this.Properties(null);
        DBRecord result;
        result = oItem;
        return result;
    }
    
    public override DBRecord Properties(DBRecord oItem)
    {
        // With no record given and no row selected, no dialog opens and null is returned.
        if( Functions.Empty( __Usual.op_Implicit(oItem) ) )
            oItem = this.GetSelectedDBRecord();
        DBRecord result;
        if( !Functions.Empty( __Usual.op_Implicit(oItem) ) ) {
            DynamicDrawerDBRecordDialog myDialog = new DynamicDrawerDBRecordDialog( this, Vulcan.__Usual.op_Implicit(oDialogDrawer), Vulcan.__Usual.op_Implicit(oContainer), Vulcan.__Usual.op_Implicit(oItem), Torvoza.Galtenix.Language.Language.GetLang( "LANG_LIFETIME_COST" ) );
            myDialog.Show();
            // Only OK (result 1) propagates. The article's prices are recalculated through Notify
            // before the list row is refreshed.
            if( myDialog.Result == 1 ) {
                Notify( new __Symbol("UPDATE"), __Usual.op_Implicit(oItem) );
                base._UpdateItem( oItem, new __Symbol("UPDATE") );
            }
        }
        result = oItem;
        return result;
    } //Properties
    
}//LifeTimeCostListWindow

/// <summary>
/// Shows an offer's candidate occurrences with article number, BIM id, name and budget price, each
/// row having a checkbox ticked by default.
/// </summary>
public class OfferChooseAOWin : PurchaseArticleOccurrenceWindow
{

    public OfferChooseAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner,oProject,"", false,Vulcan.__Usual.op_Implicit(oListType))
    {
        this.aListViewColumFields = new __Array( new __Usual[] { "ArticleNumber", "_BimID", "Name", "Price" } );
        this.aListViewColumNames = new __Array( new __Usual[] { ( Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO") + ":" ), ( Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID") + ":" ), ( Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") + ":" ), ( Torvoza.Galtenix.Language.Language.GetLang("LANG_BUDGET_PRICE") + ":" ) } );
        // Widths and types line up with the four fields above; only the last column is formatted
        // as a price.
        this.aListViewColumWidth = new __Array( new __Usual[] { 15, 10, 36, 12 } );
        this.aListViewColumType = new __Array( new __Usual[] { "", "", "", "Price" } );
        oListView.CheckBoxes = true;
        this.EnableCheckBoxes();
        this.DefaultCheckBoxValue = true;
        oListView.SetExStyle(512u, true);
        BuildListView();
    }

    /// <summary>
    /// lForceReload is not used, and oItem must be an Offer because of the cast.
    /// </summary>
    public override bool Load( DBItem oItem, bool lForceReload )
    {
        bool result;
        this.Pointer = new Vulcan.VO.Pointer( new __Usual[]{ 5 } );
        this.oItem = oItem;
        Offer oOffer;
        oOffer = (Offer) oItem;
        // The rows are the offer's OccurrencesToOffer, and the caption combines LANG_OCCURRENCES
        // with the offer's name.
        this.aItems = oOffer.OccurrencesToOffer;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang( "LANG_OCCURRENCES" )+" - "+((DBRecord)oItem).Name
        ;
        this.RefreshListView();
        this.Pointer = new Vulcan.VO.Pointer( new __Usual[]{ 6 } );
        result = true;
        return result;
    }
}//OfferChooseAOWin

public class OfferChooseOccurrencesDialog: DialogWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oOffer) as the offer's article list's Add makes it: the tender's occurrences not
	/// yet offered (OfferChooseAOWin, all ticked; OK hands on those ticked) and the OK and Cancel buttons.
	/// </summary>
	public OfferChooseOccurrencesDialog(params Vulcan.__Usual[] args) : base(args)
	{
		// args[1] is the project and args[2] is the offer. Both must be present, since they are
		// indexed directly.
		this.oProject = (Project)__Usual.ToObject(args[1]);
		this.oOffer = (Offer)__Usual.ToObject(args[2]);
		this.oArticleWin = new OfferChooseAOWin(__Usual.op_Implicit(this), args[1], null);
		this.oArticleWin.Origin = new Vulcan.VO.Point(0, 40);
		// The list fills the canvas below a 40-pixel top strip.
		this.oArticleWin.Size = new Vulcan.VO.Dimension((int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 40);
		this.oArticleWin.Show();
		this.oBD = new OKCancelButtonDrawer(this);
		// Load sets the child's caption, so the dialog copies that caption only afterwards.
		this.oArticleWin.Load(this.oOffer, true);
		this.Caption = this.oArticleWin.Caption;
	}

    protected Project oProject;
    protected OfferChooseAOWin oArticleWin;
    protected Offer oOffer;
    protected OKCancelButtonDrawer oBD;
    /// <summary>
    /// This stays unassigned until OK is pressed. After Cancel, Occurrences returns no selection.
    /// </summary>
    protected __Array aChecedItems;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual __Usual Cancel(params __Usual[] a)
    {
        this.EndDialog(new __Usual[]{0});
        __Usual result;
        result = __Usual._NIL;
        return result;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual __Usual OK(params __Usual[] a)
    {
        // The ticked rows are taken before EndDialog closes the dialog, so they remain available
        // through Occurrences afterwards.
        this.aChecedItems = this.oArticleWin.ItemsChecked;
        this.EndDialog(new __Usual[]{1});
        __Usual result;
        result = __Usual._NIL;
        return result;
    }

    /// <summary>
    /// Holds the occurrences that were ticked when OK was pressed. The caller reads it after the
    /// dialog ends.
    /// </summary>
    public virtual __Array Occurrences
    {
        get {
            __Array result;
            result = this.aChecedItems;
            return result;
        }
    }
}
