/*
 * Shows a project's consignation orders in a list, with the selected order's details in a tab
 * window, either stacked or side by side. The constructor builds the list columns, adding one
 * column per consignation status type. It then creates the tab window and search controls and
 * restores the arrangement stored under the current user's registry key; Close writes that
 * arrangement back. Selecting a row makes the tab window close out its current order before
 * loading the new one. Search filters the factory and clears the tabs when nothing matches, and
 * menu commands route focus, tab stepping, saving, the equipment search, the log and the layout
 * switch.
 */
#pragma warning disable 1591
#region DEFINES
#define SUPPORTPRAGMAWARNINGDISABLE 
#endregion

using System;
using System.ServiceModel;

using Vulcan;
using Vulcan.VO;

using IO = System.IO;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;

using VulcanRTFuncs;
using VulcanVOWin32APILibrary;
using SendKeys = System.Windows.Forms.SendKeys;


#pragma warning disable 436

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ConsignationViewWindow : ConsignationOrderListWindow
{
	/// <summary>
	/// VO's Init (owner, project): the project's locked orders in the list (number, name, agreement, delivery
	/// date and one column a consignation status type) and the selected order's tabs, one above the other or side
	/// by side as the window was last closed (Close); the search box and its exact-match check box.
	/// </summary>
	public unsafe ConsignationViewWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// args[1] must be the project, since the factory and the status-type columns below both
		// read from it.
		oProject = (Project)__Usual.ToObject(args[1]);
		oFactory = new ConsignationOrderLevelItemFactory();
		oFactory.Project = oProject;
		// These three arrays run in parallel, one entry per column, and must be complete before
		// BuildListView reads them.
		aListViewColumFields = new __Array(new __Usual[] { "No", "Name", new __Array(new __Usual[] { 2, "Agreement", "Label" }), "DeliveryDate" });
		aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NUMBER"), Languages.Language.GetLang("LANG_NAME"), Languages.Language.GetLang("LANG_AGREEMENT"), Languages.Language.GetLang("LANG_DELIVERYDATE") });
		aListViewColumWidth = new __Array(new __Usual[] { 10, 30, 30, 12 });
		__Array aStatusTypes = ((ConsignationManager)oProject.ConsignationManager).ConsignationOrderStatusTypes;
		// ALen counts from 1 but __GetElement takes zero-based indices, so i - 1 reads the first
		// element of row i. With two status types the list ends with six columns, each added
		// column 15 wide.
		for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aStatusTypes); i++)
		{
			__Usual cType = aStatusTypes.__GetElement(new int[] { i - 1, 0 });
			VulcanRTFuncs.Functions.AAdd(aListViewColumFields, new __Array(new __Usual[] { 1, new __Symbol("GETSTATUS"), cType }));
			VulcanRTFuncs.Functions.AAdd(aListViewColumNames, cType);
			VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, 15);
		}
		BuildListView();
		// The tab window must exist before ShowLeft or ShowAbove run, because both put it into
		// pane 2.
		oTabWindow = new ConsignationTabWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
		oSearchSLE = new SearchSingleLineEdit(__Usual.op_Implicit(this), -1, new Point(0, 0), new Dimension(150, 20));
		oCB = new Vulcan.VO.CheckBox(__Usual.op_Implicit(this), -1, new Point(160, 0), new Dimension(100, 20), Languages.Language.GetLang("LANG_SEARCH_EQUALS"));
		FabRegistry oFabReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
		// This is the same key and value that Close writes. A stored 1 gives side-by-side panes,
		// while a missing value defaults to 0 and gives the stacked layout.
		if (oFabReg.GetInt("Windows\\" + VulcanRTFuncs.Functions.Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName(this)), "ShowLeft", 0) == 1)
		{
			ShowLeft();
		}
		else
		{
			ShowAbove();
		}
		RefreshListView();
	}

    /// <summary>
    /// This is the Win32 predefined HKEY_CURRENT_USER handle, passed to FabRegistry as the root
    /// key.
    /// </summary>
    private static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(0x80000001L);

    protected ConsignationTabWindow oTabWindow;
    protected Vulcan.VO.ComboBox oSearchCB;
    protected SearchSingleLineEdit oSearchSLE;
    protected Vulcan.VO.CheckBox oCB;

    public override unsafe __Usual Close(params __Usual[] a)
    {
        __Usual oE = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oE = a[0];
        }
        FabRegistry oFabReg;
        string cKey;
        oFabReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
        cKey = "Windows\\" + VulcanRTFuncs.Functions.Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName(this));
        // ShowLeft sets a layout two panes wide, so a width of 2 is stored as 1 and anything else
        // as 0.
        oFabReg.WriteInt(cKey, "ShowLeft", VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Layout), "Width") == 2 ? 1 : 0);
        return base.Close(oE);
    }

    /// <summary>
    /// Because this override is empty, delete requests do nothing in this window and the base
    /// behaviour is never reached.
    /// </summary>
    public override void Delete(params __Usual[] a)
    {
    }

    public override __Usual ListViewSelectionChanged(params __Usual[] a)
    {
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }
        DBRecord oItem;
        base.ListViewSelectionChanged(oEvent);
        Library.Functions.ShowWaitCursor();
        oItem = this.GetSelectedDBRecord();
        // With no selection the tab window keeps whatever it showed before.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
        {
            // The tab window gets to finish with the order it currently holds before Load replaces
            // it.
            this.oTabWindow.QueryClose();
            this.oTabWindow.Load(__Usual.op_Implicit(oItem), false);
        }
        Library.Functions.ShowNormalCursor();
        return __Usual._NIL;
    }

    /// <summary>
    /// The search text goes to the factory filter over five fields, together with the check box
    /// value. Refreshing then reloads the list through that filter.
    /// </summary>
    public virtual void Search(string cSearch)
    {
        ((ConsignationOrderLevelItemFactory)oFactory).SetFilter(new __Array(new __Usual[] { "o.no", "o.name", "a.no", "a.name", "s.name" }), cSearch, oCB.Value);
        this.RefreshListView();
        // When nothing matches, loading null clears the tabs, so they stop showing an order that
        // is no longer listed.
        if (this.Empty)
        {
            this.oTabWindow.Load(__Usual.op_Implicit((object)null), true);
        }
        ((Vulcan.VO.Control)this.oListView).SetFocus();
    }

    public override __Usual MenuCommand(params __Usual[] a)
    {
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }
        // The base runs first, so these IDs add to its handling, and any unlisted ID gets only the
        // base behaviour.
        base.MenuCommand(oEvent);
        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1123)
        {
            ((Vulcan.VO.Control)this.oTabWindow.TabControl).SetFocus();
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1124)
        {
            ((Vulcan.VO.Control)this.oListView).SetFocus();
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemID") == 1091)
        {
            // IDs 1091 and 1092 both step through the tabs and differ only in the flag passed.
            this.oTabWindow.SelectNextTab(true);
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1092)
        {
            this.oTabWindow.SelectNextTab(false);
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemID") == 1256)
        {
            ((Vulcan.VO.Control)this.oSearchSLE).SetFocus();
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1257)
        {
            this.SearchConsignationEquipment();
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemID") == 1258)
        {
            this.oTabWindow.Save();
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 3004)
        {
            this.ShowConsignationLog();
        }
        else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1303)
        {
            this.SwitchView();
        }
        return __Usual._NIL;
    }

    public override __Usual Notify(params __Usual[] a)
    {
        __Usual sEvent = default(__Usual);
        __Usual oItem = default(__Usual);
        if (a != null && a.Length > 0)
        {
            sEvent = a[0];
            if (a.Length > 1)
            {
                oItem = a[1];
            }
        }
        // Only a #SAVE from an Order refreshes that row in place, and #NOFOCUS leaves focus where
        // it is. Any other notification is ignored.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ORDER") && sEvent == (__Usual)new __Symbol("SAVE"))
        {
            ((DBRecordListWindowCommon)this)._UpdateItem((DBRecord)__Usual.ToObject(oItem), new __Symbol("NOFOCUS"));
        }
        return __Usual._NIL;
    }

    public override __Usual QueryClose(params __Usual[] a)
    {
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }
        // The tab window's answer is not used; this override always returns true, so it never
        // blocks closing.
        this.oTabWindow.QueryClose(oEvent);
        return true;
    }

    public virtual void SearchConsignationEquipment(params __Usual[] a)
    {
        // The selection is cast to Order and passed on even when no row is selected.
        new ConsignationEquipmentSearchWindowStarter().Start(oProject, (Order)this.GetSelectedDBRecord());
    }

    public virtual unsafe void ShowAbove(params __Usual[] a)
    {
        // LockWindowUpdate stops redrawing while the panes are rearranged, and passing null
        // releases it.
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
        this.Layout = new Dimension(1, 2);
        this.SetPaneClient(this.oListView, 1);
        this.SetPaneClient(this.oTabWindow, 2);
        // The list gets the full width and the canvas height minus 520, leaving the rest to the
        // tabs. For example, an 800-high canvas gives the list 280.
        this.SetPaneSize(new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 520), 1);
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
    }

    public virtual void ShowConsignationLog(params __Usual[] a)
    {
        Order oItem;
        oItem = (Order)this.GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
        {
            // With no selected order, the user only gets a notice and no log window opens.
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_LOG"), Languages.Language.GetLang("LANG_MUST_CHOOSE_ORDER"), (Window)this);
        }
        else
        {
            new LogViewWindowItemStarter().Start(oProject, "ENUM_LOG_VIEW_TYPE_PURCHASE", oItem);
        }
    }

    public virtual unsafe void ShowLeft(params __Usual[] a)
    {
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
        this.Layout = new Dimension(2, 1);
        this.SetPaneClient(this.oListView, 1);
        this.SetPaneClient(this.oTabWindow, 2);
        // The list gets the canvas width minus 600 and the full height. For example, a 1400-wide
        // canvas leaves 800 for the list.
        this.SetPaneSize(new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 600, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height")), 1);
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
    }

    public virtual void SwitchView(params __Usual[] a)
    {
        // A layout width of 2 means side by side, so each call flips between the two arrangements.
        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Layout), "Width") == 2)
        {
            this.ShowAbove();
        }
        else
        {
            this.ShowLeft();
        }
    }
}

#pragma warning restore 436
#pragma warning restore 1591
