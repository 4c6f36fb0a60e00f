/*
 * Provides a two-pane window for searching consignation equipment: the upper pane holds a search
 * option window, and the lower pane holds the inherited list view. The option window is built with
 * the project and order. Search receives a filter, asks the project's consignation manager for
 * matching equipment, stores the result in aItems and refreshes the list. SetColumns builds four
 * parallel column arrays and then appends one column for each order status type the manager
 * reports. Focus goes to the option window on show and when tabbing out of the list, and Destroy
 * raises the dialog closing event before the base destroy runs.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Languages;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Dialogs.Legacy;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ConsignationEquipmentSearchWindow : ConsignationEquipmentWindow, IVulcanDialog
{
	#region Variables

	/// <summary>
	/// Upper pane, created in the constructor with this window as owner and with the given order.
	/// It takes focus on show and when tab leaves the list.
	/// </summary>
	protected ConsignationEquipmentSearchOptionWindow oOptionWindow;

    /// <summary>
    /// The d dialog closing.
    /// </summary>
    private EventHandler<int> eDialogClosingEvent;

    #endregion Variables

	#region Constructors

	public ConsignationEquipmentSearchWindow(IntPtr oOwner, Project oProject, Order oOrder) : base((__Usual)oOwner, __Usual.op_Implicit((object)oProject), __Usual._NIL)
    {
		// A 1 by 2 pane layout: pane 1 holds the option window and pane 2 the inherited list view,
		// both given the same owner alignment.
		this.Layout = __Usual.op_Implicit((object)new Dimension((__Usual)1, (__Usual)2));
		oListView.OwnerAlignment = (__Usual)10;

		oOptionWindow = new ConsignationEquipmentSearchOptionWindow(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)this.oProject), __Usual.op_Implicit((object)oOrder));
		oOptionWindow.OwnerAlignment = (__Usual)10;
		this.SetPaneClient(__Usual.op_Implicit((object)oOptionWindow), (__Usual)1);
		this.SetPaneClient(__Usual.op_Implicit((object)oListView), (__Usual)2);
		// Size is set before CanvasArea is read, so the pane sizes below follow the 1000 by 600
		// window.
		this.Size = __Usual.op_Implicit((object)new Dimension((__Usual)1000, (__Usual)600));

		__Usual uWidth = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width");
		// Pane 1 spans the full width at 250 high, and pane 2 gets the remaining height. For
		// example, with a canvas height of 560, pane 2 is 560 - 250 = 310 high.
		this.SetPaneSize(__Usual.op_Implicit((object)new Dimension(uWidth, (__Usual)250)), (__Usual)1);

		uWidth = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width");
		__Usual uHeight = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - (__Usual)250;
		this.SetPaneSize(__Usual.op_Implicit((object)new Dimension(uWidth, uHeight)), (__Usual)2);

		this.Caption = (__Usual)Language.GetLang("LANG_SEARCH_CONSIGNATIONS_UNITS");
		Library.Functions.CenterWin(__Usual.op_Implicit((object)this));
	}

	#endregion Constructors

	#region Methods

	public override unsafe IntPtr GetHandle()
	{
		// Hands out the native window handle as an IntPtr for callers that work with raw handles.
		return (IntPtr)this.Handle();
	}

    #region IVulcanDialog

    public override EventHandler<int> DialogClosingEvent
    {
        get
        {
            return this.eDialogClosingEvent;
        }
        set
        {
            this.eDialogClosingEvent = value;
        }
    }

    #endregion IVulcanDialog

	/// <summary>
	/// Only a tab leaving the list view is handled, and it moves focus to the option window. lNext
	/// is never read, and every call returns NIL.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oControl", "lNext" })]
	public override __Usual OnTabKey(params __Usual[] args)
	{
		__Usual oControl = __Usual._NIL;
		if (args != null && args.Length > 0)
		{
			oControl = args[0];
		}
		if (oControl == __Usual.op_Implicit((object)oListView))
		{
			oOptionWindow.SetFocus();
		}
		return __Usual._NIL;
	}

	public override void Focus()
	{
		this.SetFocus();
	}

	// Zur Identifikation des Dialogs in Desktop
	public override string GetCaption()
	{
		return (string)this.Caption;
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Usual Destroy(params __Usual[] args)
	{
        // The handler receives 0 and runs before base.Destroy, while the window still exists. With
        // no handler attached, nothing is raised.
        if (this.eDialogClosingEvent != null)
        {
            this.eDialogClosingEvent(this, 0);
        }
		return base.Destroy();
	}

	/// <summary>
	/// Replaces aItems wholesale with the manager's result for the filter and redraws the list.
	/// Focus moves to the list only when the list is not empty; otherwise focus stays where it was.
	/// </summary>
	public virtual void Search(ConsignationEquipmentFilter oFilter)
	{
		ConsignationManager oMgr = (ConsignationManager)oProject.ConsignationManager;
		aItems = oMgr.GetEquipmentWithFilter(oFilter);
		this.RefreshListView();

		if (!this.Empty)
		{
			oListView.SetFocus();
		}
	}

	/// <summary>
	/// The fixed field, name, width and type arrays each hold 27 entries and are matched by
	/// position. Adding or removing a column therefore means editing all four arrays at the same
	/// index.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void SetColumns(params __Usual[] args)
	{
		string cAltIdCustomName = "";

		aListViewColumFields = new __Array(new __Usual[] {
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"TenderArticleNumber" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"TenderArticleName" }),
			(__Usual)"BimID",
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"ModelNo" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"Name" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"ModelName" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"Fabricate" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"ManufacturerName" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"RoomFunctionNumber" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"ArcitectNumber" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"UserRoomNumber" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"Name" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("INDIVID"), (__Usual)"ID" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("INDIVID"), (__Usual)"AlternativID" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("INDIVID"), (__Usual)"SerialNo" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("INDIVID"), (__Usual)"BarCode" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("INDIVID"), (__Usual)"ArticleNo" }),
			(__Usual)"OrderedQuantity",
			(__Usual)"Quantity",
			(__Usual)"Status",
			(__Usual)"Comment",
			(__Usual)"FollowUpText",
			(__Usual)"Owner",
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ORDER"), (__Usual)"No" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("ORDER"), (__Usual)"DeliveryDate" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("AGREEMENT"), (__Usual)"No" }),
			(__Usual)new __Array(new __Usual[] { (__Usual)2, (__Usual)new __Symbol("SUPPLIER"), (__Usual)"Name" })
		});

		// A non-empty alt-id-custom preference replaces the LANG_ALT_ID header of the fourteenth
		// column. Either way, a colon is appended.
		cAltIdCustomName = oProject.AppData.GetPreferenceValue("alt-id-custom");

		aListViewColumNames = new __Array(new __Usual[] {
			(__Usual)Language.GetLang("LANG_ARTICLE_NO"), (__Usual)(Language.GetLang("LANG_ARTICLE_NAME") + ":"), (__Usual)Language.GetLang("LANG_BIM_ID"), (__Usual)Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"),
			(__Usual)Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"), (__Usual)(Language.GetLang("LANG_MODEL") + ":"),
			(__Usual)(Language.GetLang("LANG_MANUFACTURE") + ":"), (__Usual)(Language.GetLang("LANG_MANUFACTURER") + ":"), (__Usual)Language.GetLang("LANG_ROOM_FUNC_NO"),
			(__Usual)(Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":"), (__Usual)Language.GetLang("LANG_USERROOMNO"), (__Usual)(Language.GetLang("LANG_NAME") + ":"),
			(__Usual)Language.GetLang("LANG_INDIVID_ID"), (__Usual)((VulcanRTFuncs.Functions.Empty((__Usual)cAltIdCustomName) ? Language.GetLang("LANG_ALT_ID") : cAltIdCustomName) + ":"),
			(__Usual)(Language.GetLang("LANG_SERIAL_NO") + ":"), (__Usual)(Language.GetLang("LANG_BARCODE") + ":"), (__Usual)(Language.GetLang("LANG_INDIVID_NO") + ":"), (__Usual)Language.GetLang("LANG_ORDERED_QUANTITY"), (__Usual)Language.GetLang("LANG_QUANTITY_RECEIVED"),
			(__Usual)Language.GetLang("LANG_STATUS"), (__Usual)Language.GetLang("LANG_COMMENT"), (__Usual)Language.GetLang("LANG_FOLLOWUP"), (__Usual)Language.GetLang("LANG_OWNER"), (__Usual)Language.GetLang("LANG_ORDER"), (__Usual)Language.GetLang("LANG_DELIVERYDATE"),
			(__Usual)Language.GetLang("LANG_AGREEMENT"), (__Usual)Language.GetLang("LANG_SUPPLIER")
		});


		aListViewColumWidth = new __Array(new __Usual[] {
			(__Usual)10, (__Usual)10, (__Usual)10, (__Usual)10, (__Usual)10, (__Usual)10, (__Usual)10, (__Usual)10, (__Usual)10, (__Usual)10, (__Usual)8, (__Usual)8, (__Usual)10, (__Usual)10,
			(__Usual)10, (__Usual)7, (__Usual)7, (__Usual)7, (__Usual)7, (__Usual)10, (__Usual)10, (__Usual)7, (__Usual)7, (__Usual)7, (__Usual)7, (__Usual)7, (__Usual)7
		});


		// Only the individual ID column is typed PI, and only the ordered and received quantity
		// columns are typed N; all other fixed columns have an empty type.
		aListViewColumType = new __Array(new __Usual[] {
			(__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"PI", (__Usual)"",
			(__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"N", (__Usual)"N", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)"", (__Usual)""
		});

		ConsignationManager oMgr;
		__Array aOrderStates;
		uint n;
		uint i;

		oMgr = (ConsignationManager)oProject.ConsignationManager;
		aOrderStates = oMgr.ConsignationOrderStatusTypes;
		i = VulcanRTFuncs.Functions.ALen(aOrderStates);
		// Adds one column per status row, keyed by the row's first element. A state value S adds
		// field {1, #GETORDERSTATUS, S}, a header of S, " (", the order label and ")", type C and
		// width 12. An empty status list adds no columns.
		for (n = 1; n <= i; n++)
		{
			__Usual uState = aOrderStates.__GetElement(new int[] { (int)n - 1, 0 });
			VulcanRTFuncs.Functions.AAdd(aListViewColumFields, (__Usual)new __Array(new __Usual[] { (__Usual)1, (__Usual)new __Symbol("GETORDERSTATUS"), uState }));
			VulcanRTFuncs.Functions.AAdd(aListViewColumNames, uState + (__Usual)" (" + (__Usual)Language.GetLang("LANG_ORDER") + (__Usual)")");
			VulcanRTFuncs.Functions.AAdd(aListViewColumType, (__Usual)"C");
			VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, (__Usual)12);
		}
	}

	[ClipperCallingConvention(new string[] { "n", "p" })]
	public override __Usual Show(params __Usual[] args)
	{
		__Usual n = __Usual._NIL;
		__Usual p = __Usual._NIL;
		if (args != null && args.Length > 0)
		{
			n = args[0];
			if (args.Length > 1)
			{
				p = args[1];
			}
		}

		// Focus moves to the option window after base.Show, so the search options, not the list,
		// receive input first.
		base.Show(n, p);
		oOptionWindow.SetFocus();
		return __Usual._NIL;
	}

	#endregion
}
