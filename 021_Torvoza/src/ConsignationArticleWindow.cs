/*
 * Shows the consignation rows of one order, where each row wraps an offered article, and routes
 * row actions to a status list manager or to that article. Load takes an Order, puts its
 * ConsignationOccurrences into aItems and redraws the list. Open, delete, set-status, key and menu
 * commands go to oStatusManager; when it returns true the window calls RefreshOccurrences, which
 * reloads the selected rows. Specification, individuals, part-of and label actions use the
 * selected row's OfferedArticle, and oStatusManager must exist, so it is created in the
 * constructor.
 */
using Domain;
using Article = Torvoza.Galtenix.Classes.Article;
using Order = Torvoza.Galtenix.Classes.Order;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.SQL;
using Languages;

/// <summary>
/// List window whose aItems holds ConsignationOrderEquipmentAccumulated rows for the Order set by
/// Load.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class ConsignationArticleWindow : PurchaseArticleOccurrenceWindow
{
	/// <summary>
	/// Built once in the constructor from the context menu's StatusMenuIdMap and used by every
	/// status-changing command below.
	/// </summary>
	protected ConsignationStatusListManager oStatusManager;
	/// <summary>
	/// Maps an OfferedArticle to the list row that wraps it, because the base list only holds the
	/// wrapper rows; any other item goes to the base unchanged.
	/// </summary>
	public override void _UpdateItem(DBRecord oItem, __Symbol sAction)
	{
		uint wArticlePos;
		ConsignationOrderEquipmentAccumulated oCOEA=null;
		bool lFound;
		lFound=false;
		if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((oItem)), "OFFEREDARTICLE"))
		{
			// Array positions are 1-based, so element wPos is read at index wPos-1.
			for(wArticlePos=1; wArticlePos<=Functions.ALen(aItems); wArticlePos++)
			{
				oCOEA=(ConsignationOrderEquipmentAccumulated)__Usual.ToObject(aItems.__GetElement((int)wArticlePos-1));
				// Compares references, so a separately loaded copy of the same article does not
				// match.
				if ((object)oCOEA.OfferedArticle == (object)oItem)
				{
					lFound=true;
					break;
				}
			}
			// Without this return, oCOEA would hold the last row scanned, or null for an empty
			// list, and the wrong row would be updated.
			if (lFound == false)
			{
				Library.Functions.DebugOutput((__Usual)"Offered article not found");
				return ;
			}
			oItem=oCOEA;
		}
		base._UpdateItem(oItem, sAction);
		return ;
	}
	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] __args)
	{
		this.RemoveFromConsignation();
		return ;
	}
	public override void DoOpen(DBRecord oItem)
	{
		this.DoOpenMenuCommand();
		return ;
	}
	public override void DoOpenMenuCommand()
	{
		if (oStatusManager.Open(true) == true)
		{
			this.RefreshOccurrences();
		}
		return ;
	}
	/// <summary>
	/// Reloads the selected row's offered article by ID and opens its specification window. Returns
	/// that article, or null when no row is selected, even if the query failed.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override DBRecord OpenOfferedArticleSpesification(params __Usual[] __args)
	{
		DBRecord RetVal;
		OfferedArticle oOfferedArticle=null;
		ConsignationOrderEquipmentAccumulated oEquipment;
		cSQLConnection oConnection;
		__Array aParameters;
		SQLQuery oRec;
		oEquipment=(ConsignationOrderEquipmentAccumulated)this.GetSelectedDBRecord();
		if (!Functions.Empty(__Usual.op_Implicit((oEquipment))))
		{
			oOfferedArticle=oEquipment.OfferedArticle;
			oConnection=oProject.Connection;
			aParameters=new __Array(new __Usual[] {(__Usual)(oOfferedArticle.ID)});
			// The LEFT JOIN keeps articles that have no manufacturer. part_of_func_no is an empty
			// string for top-level articles; otherwise it is the function number of the article
			// behind the parent offered article. The three sums are constant zeros.
			oRec=new SQLQuery(oConnection, "SELECT oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price AS oa_price, oa.currency, oa.article_no, oa.article_name, oa.manufacturer_id, m.name as manufacturer_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.part_of, oa.oa_status, CASE WHEN oa.part_of IS NULL THEN '' ELSE (SELECT aTopPart.article_func_no FROM article aTopPart WHERE aTopPart.article_id=(select oaTop.article_id from offered_article oaTop where oaTop.offered_article_id=oa.part_of)) END AS part_of_func_no, 0 AS evaluation_sum,  0 AS sum_price_corrections, 0 as present_value, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price FROM offered_article oa LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) WHERE offered_article_id=?", aParameters, (__Usual)(false));
			if (oRec.Success)
			{
				oOfferedArticle.Load(oRec);
				new OfferedArticleSpesificationWindowStarter().Start(oProject, (DBItem)oOfferedArticle, this, false, false, string.Empty);
			}
			// Closed whether or not the query succeeded.
			oRec.Close();
		}
		RetVal=oOfferedArticle;
		return RetVal;
	}
	/// <summary>
	/// After a yes answer, creates individuals for the selected article under the loaded order and
	/// redraws the window.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void GenerateIndividuals(params __Usual[] __args)
	{
		OfferedArticle oOfferedArticle;
		ConsignationOrderEquipmentAccumulated oEquipment;
		oEquipment=(ConsignationOrderEquipmentAccumulated)this.GetSelectedDBRecord();
		if (!Functions.Empty(__Usual.op_Implicit((oEquipment))))
		{
			oOfferedArticle=oEquipment.OfferedArticle;
			if (Library.Functions.YesNoBox(Language.GetLang("LANG_INDIVIDUAL"), Language.GetLang("LANG_GENERATE_INDIVIDUAL"), this) == true)
			{
				oOfferedArticle.CreateIndividuals((LevelItem)this.oItem);
				this.Refresh();
			}
		}
		return ;
	}
	/// <summary>
	/// The four column arrays are parallel, with 13 entries each. The first nine fields are nested
	/// item entries; the last four are plain field names. The two quantity columns have type "I".
	/// </summary>
	public ConsignationArticleWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType)
	{
		this.aListViewColumFields=new __Array(new __Usual[] {(__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"TenderArticleNumber"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"TenderArticleName"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"TenderArticleBimId"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"ModelNo"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"Fabricate"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"ManufacturerName"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"ModelName"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"Name"})), (__Usual)(new __Array(new __Usual[] {2, (__Usual)(new __Symbol("ITEM")), (__Usual)"PartOfArticleNumber"})), "OrderedQuantity", "Quantity", "CommonStatus", "AnyFolloupText"});
		this.aListViewColumNames=new __Array(new __Usual[] {(__Usual)(Language.GetLang("LANG_ARTICLE_NO") + ":"), (__Usual)(Language.GetLang("LANG_NAME") + ":"), (__Usual)(Language.GetLang("LANG_BIM_ID") + ":"), (__Usual)(Language.GetLang("LANG_SUPPLIER_ARTICLE_NO")), (__Usual)(Language.GetLang("LANG_MANUFACTURE") + ":"), (__Usual)(Language.GetLang("LANG_MANUFACTURER") + ":"), (__Usual)(Language.GetLang("LANG_MODEL") + ":"), (__Usual)(Language.GetLang("LANG_SUPPLIERS_MODEL_NAME")), (__Usual)(Language.GetLang("LANG_SUB_COMPONENT_OF") + ":"), (__Usual)(Language.GetLang("LANG_ORDERED_QUANTITY") + ":"), (__Usual)(Language.GetLang("LANG_QUANTITY_RECEIVED") + ":"), (__Usual)(Language.GetLang("LANG_STATUS") + ":"), (__Usual)(Language.GetLang("LANG_FOLLOWUP") + ":")});
		this.aListViewColumWidth=new __Array(new __Usual[] {8, 10, 8, 10, 10, 10, 10, 10, 10, 8, 8, 10, 8});
		this.aListViewColumType=new __Array(new __Usual[] {(__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"I", (__Usual)"I", (__Usual)"", (__Usual)""});
		this.BuildListView();
		// One menu object supplies both the status id map and the list's context menu.
		ConsignationArticleMenu oMenu;
		oMenu=new ConsignationArticleMenu(oProject);
		this.oStatusManager=new ConsignationStatusListManager(oProject, __Usual.op_Implicit((this)), (__Usual)(((ConsignationMenu)oMenu).StatusMenuIdMap));
		this.oListView.ContextMenu=(__Usual)(oMenu);
		// Read-only when the user's consignation rights rank numerically above Write.
		lReadOnly=(int)(this.oProject.User.ConsignationRights) > (int)(PermissionLevel.Write);
	}
	/// <summary>
	/// Labels a row by its offered article's TenderArticleNumber. An empty item falls back to the
	/// given default name and the item itself.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
	public override __Usual GetListItemDesc(params __Usual[] __args)
	{
		__Usual RetVal;
		__Usual oItem=__Usual._NIL;
		__Usual cDefaultName=__Usual._NIL;
		ConsignationOrderEquipmentAccumulated oEquipment;
		OfferedArticle oArticle;
		if (__args != null && __args.Length > 0)
		{
			oItem = __args[0];
			if (__args.Length > 1)
			{
				cDefaultName = __args[1];
			}
		}
		oEquipment=(ConsignationOrderEquipmentAccumulated)__Usual.ToObject(oItem);
		if (!Functions.Empty(__Usual.op_Implicit((oEquipment))))
		{
			oArticle=oEquipment.OfferedArticle;
			RetVal=(__Usual)(new DBRecordListItemDesc((__Usual)(oArticle.TenderArticleNumber), __Usual.op_Implicit((oArticle))));
		}
		else
			RetVal=(__Usual)(new DBRecordListItemDesc(cDefaultName, oItem));
		return RetVal;
	}
	/// <summary>
	/// Returns true in every case. An empty item changes nothing, and the same order (by reference)
	/// is kept unless lForceReload is set.
	/// </summary>
	public override bool Load(DBItem oItem, bool lForceReload)
	{
		bool RetVal;
		if (Functions.Empty(__Usual.op_Implicit((oItem))))
		{
			RetVal=true;
			return RetVal;
		}
		if (Functions.Empty((__Usual)(this.oItem)) == false && lForceReload==false && (object)this.oItem == (object)oItem)
		{
			RetVal=true;
			return RetVal;
		}
		Library.Functions.ShowWaitCursor();
		this.oItem=oItem;
		Order oOrder;
		// A non-Order DBItem fails this cast.
		oOrder=(Order)oItem;
		this.aItems=oOrder.ConsignationOccurrences;
		this.Caption=(__Usual)(Language.GetLang("LANG_CONSIGNATION") + " - " + oItem.Name);
		this.RefreshListView();
		Library.Functions.ShowNormalCursor();
		RetVal=true;
		return RetVal;
	}
	/// <summary>
	/// The base handles the command first; then the status manager gets it, and the rows are
	/// refreshed only when it reports a change. Always returns NIL.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oMCE" })]
	public override __Usual MenuCommand(params __Usual[] __args)
	{
		__Usual RetVal;
		__Usual oMCE=__Usual._NIL;
		if (__args != null && __args.Length > 0)
		{
			oMCE = __args[0];
		}
		base.MenuCommand(oMCE);
		if (oStatusManager.MenuCommand((MenuCommandEvent)__Usual.ToObject(oMCE)) == true)
		{
			this.RefreshOccurrences();
		}
		RetVal=__Usual._NIL;
		return RetVal;
	}
	/// <summary>
	/// Disables the four row commands, then enables each one only when its selection and rights
	/// conditions hold.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuInit(params __Usual[] __args)
	{
		__Usual RetVal;
		__Usual oEvent=__Usual._NIL;
		_Menu oMenu;
		if (__args != null && __args.Length > 0)
		{
			oEvent = __args[0];
		}
		base.MenuInit(oEvent);
		// The base has already run, so only the row-specific enabling below is skipped.
		if (Functions.Empty(oEvent) || !Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"), "_MENU"))
		{
			RetVal=__Usual._NIL;
			return RetVal;
		}
		oMenu=(_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"));
		((Menu)oMenu).DisableItem(1335);
		((Menu)oMenu).DisableItem(3002);
		((Menu)oMenu).DisableItem(3003);
		((Menu)oMenu).DisableItem(1334);
		((Menu)oMenu).DisableItem(1334);
		// Needs exactly one selected row and does not depend on rights.
		if ((int)(Functions.ALen(this.GetSelectedDBRecords()))==1)
		{
			((Menu)oMenu).EnableItem(1334);
		}
		// Rights must equal Write exactly; any other level leaves 3002 and 3003 disabled.
		if (Functions.ALen(GetSelectedDBRecords()) > 0 && oProject.User.ConsignationRights == PermissionLevel.Write)
		{
			((Menu)oMenu).EnableItem(3002);
			((Menu)oMenu).EnableItem(3003);
			if ((int)(Functions.ALen(this.GetSelectedDBRecords()))==1)
			{
				ConsignationOrderEquipmentAccumulated oEquipment;
				OfferedArticle oArticle;
				oEquipment=(ConsignationOrderEquipmentAccumulated)this.GetSelectedDBRecord();
				oArticle=oEquipment.OfferedArticle;
				// 1335 needs the same condition NewPartOf checks: the article is not yet part of
				// another.
				if (Functions.Empty((__Usual)(oArticle.PartOfArticleNumber)))
					((Menu)oMenu).EnableItem(1335);
			}
		}
		RetVal=__Usual._NIL;
		return RetVal;
	}
	/// <summary>
	/// Shared by Delete; the list is refreshed only when the manager reports success.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void RemoveFromConsignation(params __Usual[] __args)
	{
		if (oStatusManager.RemoveFromConsignation() == true)
		{
			this.RefreshOccurrences();
		}
		return ;
	}
	/// <summary>
	/// Adds a sub-component under the selected article. This is refused if the article is itself
	/// already part of another.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void NewPartOf(params __Usual[] __args)
	{
		ConsignationOrderEquipmentAccumulated oEquipment;
		OfferedArticle oArticle;
		NewOfferedArticleDialog oDialog;
		PartOfOfferedArticle oPartOfOfferedArticle;
		oEquipment=(ConsignationOrderEquipmentAccumulated)this.GetSelectedDBRecord();
		if (Functions.Empty(__Usual.op_Implicit((oEquipment))))
			return ;
		oArticle=oEquipment.OfferedArticle;
		if (!Functions.Empty((__Usual)(oArticle.PartOfArticleNumber)))
		{
			Library.Functions.DebugOutput((__Usual)"Already part of!");
			return ;
		}
		// New record with id 0, on the same offer, with no Article, pointing at the selected
		// article's ID as its parent.
		oPartOfOfferedArticle=new PartOfOfferedArticle(0, oProject, oArticle.Offer, (Article)null, oArticle.ID);
		oDialog=new NewOfferedArticleDialog(__Usual.op_Implicit((this)), (__Usual)(oProject), __Usual.op_Implicit((oPartOfOfferedArticle)));
		// Saving waits until the dialog returns 1 and the user confirms the warning, so cancelling
		// at either step stores nothing.
		oDialog.Show(3);
		if (oDialog.Result==1)
		{
			if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM"), Language.GetLang("LANG_ADD_PART_OF_WARN"), this) == true)
			{
				oPartOfOfferedArticle.Save();
				// A forced reload is needed because Load otherwise ignores the same order.
				this.Load(oItem, true);
			}
		}
		return ;
	}
	/// <summary>
	/// The base handles the key first; then the status manager may act on the key code.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
	public override void OnKey(params __Usual[] __args)
	{
		__Usual oControl=__Usual._NIL;
		__Usual wKeyCode=__Usual._NIL;
		if (__args != null && __args.Length > 0)
		{
			oControl = __args[0];
			if (__args.Length > 1)
			{
				wKeyCode = __args[1];
			}
		}
		base.OnKey(oControl, wKeyCode);
		if (oStatusManager.OnKey(wKeyCode) == true)
		{
			this.RefreshOccurrences();
		}
		return ;
	}
	/// <summary>
	/// Valid only after Load has set oItem to an Order.
	/// </summary>
	public override Order Order
	{
		get
		{
			Order RetVal;
			RetVal=(Order)this.oItem;
			return RetVal;
		}
	}
	/// <summary>
	/// Collects the consignation order equipment of every selected row for the loaded order into
	/// one array. It then sends that array, with this window, to the project's ConsignationManager
	/// printLabels method. Does nothing when nothing is selected.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void PrintLabel(params __Usual[] __args)
	{
		__Array aItems;
		__Array aConsignationOrderEquipment;
		ConsignationOrderEquipmentAccumulated oItem;
		uint wPos;
		uint wCount;
		aConsignationOrderEquipment=new __Array(new __Usual[0]);
		aItems=this.GetSelectedDBRecords();
		if ((int)((wCount=Functions.ALen(aItems))) == 0)
			return ;
		for(wPos=1; wPos<=wCount; wPos++)
		{
			oItem=(ConsignationOrderEquipmentAccumulated)__Usual.ToObject(aItems.__GetElement((int)wPos-1));
			aConsignationOrderEquipment=Library.Functions.ArrayMerge(aConsignationOrderEquipment, oItem.OfferedArticle.GetConsignationOrderEquipment((Order)this.oItem));
		}
		// Late-bound call by method name, so a missing printLabels only fails at run time.
		Functions.__InternalSend((__Usual)(oProject.ConsignationManager), "printLabels", new __Usual[] {(__Usual)(aConsignationOrderEquipment), __Usual.op_Implicit((this))});
		return ;
	}
	/// <summary>
	/// Runs only when the occurrence child window exists; otherwise even the selected rows are not
	/// reloaded.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void RefreshOccurrences(params __Usual[] __args)
	{
		__Array aRecords;
		DBItem oItem;
		uint wPos;
		if (!Functions.Empty((__Usual)(this.oOccurrenceInItemWin)))
		{
			((PurchaseOccurrenceWindow)this.oOccurrenceInItemWin).Refresh();
			aRecords=this.GetSelectedDBRecords();
			for(wPos=1; wPos<=Functions.ALen(aRecords); wPos++)
			{
				oItem=(DBItem)__Usual.ToObject(aRecords.__GetElement((int)wPos-1));
				// Load(null) reloads each selected record, and _UpdateItem with #UPDATE then
				// redraws its row.
				oItem.Load((SQLQuery)null);
				this._UpdateItem(oItem, new __Symbol("UPDATE"));
			}
			this.SetFocus();
		}
		return ;
	}
	/// <summary>
	/// Mirrors GenerateIndividuals: after a yes answer, removes the selected article's individuals
	/// under the loaded order.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void RemoveIndividuals(params __Usual[] __args)
	{
		OfferedArticle oOfferedArticle;
		ConsignationOrderEquipmentAccumulated oEquipment;
		oEquipment=(ConsignationOrderEquipmentAccumulated)this.GetSelectedDBRecord();
		if (!Functions.Empty(__Usual.op_Implicit((oEquipment))))
		{
			oOfferedArticle=oEquipment.OfferedArticle;
			if (Library.Functions.YesNoBox(Language.GetLang("LANG_INDIVIDUAL"), Language.GetLang("LANG_REMOVE_INDIVIDUAL"), this) == true)
			{
				oOfferedArticle.RemoveIndividuals((LevelItem)this.oItem);
				this.Refresh();
			}
		}
		return ;
	}
	/// <summary>
	/// Status text goes to the manager; the rows are refreshed only when it reports a change.
	/// </summary>
	public override void SetStatus(string cStatus)
	{
		if (oStatusManager.SetStatus(cStatus) == true)
		{
			this.RefreshOccurrences();
		}
		return ;
	}
}
