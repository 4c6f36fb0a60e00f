/*
 * A tab window that shows one room's data sheet, built from the project's RFP window cache and
 * narrowed by a view filter. The constructor reads the room manager, the cache and the current
 * filter from the project. DrawDynamicTabDialog adds an optional pictures page, sizes the tab
 * control and places an info window below it. Menu commands switch the view filter or run reports
 * for oRoom, and the toolbar toggles a yellow note window that takes turns with the info text.
 * Save wraps the base save in change-list logging when the tab dialog asks for it.
 */
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class RoomDynamicTabWindow : DynamicTabWindow
{
    /// <summary>
    /// VO's Init(oOwner, oProject, lAddPictures, lDrawButtonPane) as the RFP windows make it: the room manager
    /// their copy, log and view-filter commands use, the RFP window cache the tab pages are drawn from, whether
    /// the pictures page and the save/close button pane are drawn, and the rooms' current view filter (the last used,
    /// else the default).
    /// </summary>
    public RoomDynamicTabWindow(params __Usual[] args) : base(args)
    {
        oRoomManager = (RoomManager)oProject.RoomManager;
        oWindowCache = oProject.RFPWindowCache;
        // These arguments are optional: a missing third or fourth argument leaves pictures and the
        // button pane off.
        lAddPictures = args.Length > 2 && (bool)args[2];
        lDrawButtonPane = args.Length > 3 && (bool)args[3];
        oDynamicCacheFilter = oRoomManager.CurrentRfpViewFilter;
    }

    /// <summary>
    /// Toolbar item that OpenYellowNote presses and releases to match the note window's visibility.
    /// </summary>
    private const int ShowNoteWindowItemId = 1125;

    protected AbstractRoom oRoom;
    protected RoomManager oRoomManager;

    protected InfoWindowDrawer oInfoWindow;
    protected RoomYellowNoteWindow oNoteWindow;
    protected bool lAddPictures;

    [ClipperCallingConvention()]
    public override void DrawDynamicTabDialog(params __Usual[] args)
    {
        if (lAddPictures)
        {
            // The pictures page is added before the base call draws the rest of the dialog.
            oTabDialog.AppendTab(new RoomPictureAndDocumentsTabPage(new __Usual[] { oTabDialog, __Usual.op_Implicit(oProject) }), Languages.Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"));
        }
        // Leaves 160 below the tabs (90 + 40 + 30); for example, a canvas height of 600 gives a
        // tab control height of 440.
        nTabControlHeight = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 90 - 40 - 30);
        base.DrawDynamicTabDialog();

        // The info window sits 110 above the canvas bottom (80 + 30), so a height of 600 puts it
        // at y 490, inside the space left below the tabs.
        oInfoWindow = new InfoWindowDrawer(new __Usual[] { oTabDialog, new Vulcan.VO.Point(new __Usual[] { 0, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 80 - 30 }) });
    }

    public virtual InfoWindowDrawer InfoWindow
    {
        get { return oInfoWindow; }
    }

    public virtual void Export2Excel()
    {
        if (!VulcanRTFuncs.Functions.Empty(this.oTabDialog))
        {
            ((OfficeExportDynDataDialog)this.oTabDialog).Export2Excel();
        }
    }

    [ClipperCallingConvention("oEvent")]
    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oEvent = args.Length > 0 ? args[0] : __Usual._NIL;
        // Only a view-filter menu is rebuilt against this window's menu before it opens; other
        // menus go straight to the base.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"), "RFPVIEWFILTERMENU"))
        {
            RfpViewFilterMenu oMenu = (RfpViewFilterMenu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"));
            oMenu.Rebuild(this, (_Menu)__Usual.ToObject(this.Menu));
        }

        return base.MenuInit(oEvent);
    }

    [ClipperCallingConvention("oEvent")]
    public override __Usual MenuCommand(params __Usual[] args)
    {
        __Usual oEvent = args.Length > 0 ? args[0] : __Usual._NIL;
        // Menu items carry their data in the hyperlabel's cargo: a view-type name for VIEWFILTER
        // items and a report description for report items.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
        {
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual)new __Symbol("VIEWFILTER"))
            {
                HyperLabelWithCargo oHL = (HyperLabelWithCargo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
                // The filter switches only when _QuerySave returns true; otherwise it stays as it
                // is.
                if (this._QuerySave())
                {
                    // Choosing the view type that is already active clears the filter, but only
                    // for users with UserAdminXtra rights. Every other user gets a new filter for
                    // that type, even when it is the same type.
                    if (!VulcanRTFuncs.Functions.Empty(this.oDynamicCacheFilter)
                        && (__Usual)this.oDynamicCacheFilter.ViewType == oHL.Cargo
                        && oProject.User.AdmRights == Domain.PermissionLevel.UserAdminXtra)
                    {
                        this.DynamicCacheFilter = null;
                        // LastUsedRfpViewFilter is changed together with the window's filter,
                        // which keeps the room manager in step, since the constructor starts new
                        // windows from the manager's current filter.
                        this.oRoomManager.LastUsedRfpViewFilter = null;
                    }
                    else
                    {
                        RfpViewFilter oRfpViewFilter = new RfpViewFilter(this.oProject);
                        oRfpViewFilter.SetViewType((string)oHL.Cargo);
                        this.DynamicCacheFilter = oRfpViewFilter;
                        this.oRoomManager.LastUsedRfpViewFilter = oRfpViewFilter;
                    }
                }
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
            {
                PrintReport((JrxmlReportInfo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo")));
            }
        }

        // The base handler runs after every command, including the ones handled above.
        return base.MenuCommand(oEvent);
    }

    public virtual void PrintReport(JrxmlReportInfo oReport)
    {
        // Without a loaded room no report is run.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oRoom)))
        {
            return;
        }
        JrxmlReportManager oRoomJrxmlReportManager = (JrxmlReportManager)this.oProject.ReportManager;
        if (oReport.ShowOptionsDialog)
        {
            oRoomJrxmlReportManager.RunReportShowDialog(oReport.ReportID, this.oRoom);
        }
        else
        {
            string cExtraOptions = "";
            cExtraOptions = oReport.ExtraOption;
            // Builds on the report's own options. For example, ExtraOption "&x=1", room number 101
            // and view type "A" give
            // "&x=1&room-number=101&dyn-filter-table=rfp_view&rds-dyn-filter-type=A".
            cExtraOptions += "&room-number=" + this.oRoom.RoomFunctionNumber;
            if (!VulcanRTFuncs.Functions.Empty(oDynamicCacheFilter))
            {
                cExtraOptions += "&dyn-filter-table=rfp_view&rds-dyn-filter-type=" + oDynamicCacheFilter.ViewType;
            }
            oRoomJrxmlReportManager.RunReport(oReport.ReportID, cExtraOptions);
        }
    }

    public virtual void Export2Word()
    {
        if (!VulcanRTFuncs.Functions.Empty(this.oTabDialog))
        {
            ((OfficeExportDynDataDialog)this.oTabDialog).Export2Word();
        }
    }

    [ClipperCallingConvention()]
    public virtual void OpenYellowNote(params __Usual[] args)
    {
        // Does nothing until a note window exists; otherwise it toggles that window, and the info
        // text and toolbar button change along with it.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oNoteWindow)))
        {
            if (this.oNoteWindow.IsVisible())
            {
                // The note is written back to the room when it is hidden. Showing it again with
                // Load(…, false) keeps the editor text if the room is the same.
                this.oNoteWindow.Save();
                this.oNoteWindow.Hide();
                this.oInfoWindow.ShowText();
                VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "UnPressItem", new __Usual[] { ShowNoteWindowItemId });
            }
            else
            {
                this.oInfoWindow.HideText();
                this.oNoteWindow.Load(this.oRoom, false);
                this.oNoteWindow.Show();
                VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "PressItem", new __Usual[] { ShowNoteWindowItemId });
            }
        }
    }

    [ClipperCallingConvention("oEvent")]
    public override __Usual QueryClose(params __Usual[] args)
    {
        __Usual oEvent = args.Length > 0 ? args[0] : __Usual._NIL;
        // Note edits are saved on close whether or not the base then allows the window to close.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oNoteWindow)))
        {
            this.oNoteWindow.Save();
            // We may have changed owner in room before closing the window
            var oMessenger = Frontend.Infrastructure.Notification.Messenger.GlobalMessenger;
            oMessenger.Publish(new CurrentRoomCoreChanged(Room));
        }

        return base.QueryClose(oEvent);
    }

    public virtual AbstractRoom Room
    {
        get { return (AbstractRoom)oRoom; }
    }

    [ClipperCallingConvention()]
    public override bool Save(params __Usual[] args)
    {
        bool lSuccess;
        // If the OfficeExportDynDataDialog is set to save using change list, we must use that
        if (oTabDialog.SaveUsingChangeList || oTabDialog.SaveUsingLogNote)
        {
            // The log-note flag is passed to BeginLogToChangeList. If that call returns false,
            // nothing is saved and false is returned.
            ChangeListManager oChangeListMgr = (ChangeListManager)this.oProject.ChangeListManager;
            if (!oChangeListMgr.BeginLogToChangeList(oTabDialog.SaveUsingLogNote, this))
            {
                return false;
            }
            lSuccess = base.Save();

            // Each successful Begin is closed by exactly one Commit or Rollback, chosen by the
            // outcome of the base save.
            if (lSuccess)
            {
                oChangeListMgr.CommitLogToChangeList();
            }
            else
            {
                oChangeListMgr.RollbackLogToChangeList();
            }
        }
        else
        {
            lSuccess = base.Save();
        }
        return lSuccess;
    }

    [ClipperCallingConvention()]
    public virtual void ShowRoomLogWindow(params __Usual[] args)
    {
        this.oRoomManager.ShowRoomLog(oRoom);
    }
}

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class RoomPictureAndDocumentsTabPage : PictureAndDocumentsTabPage
{
	public RoomPictureAndDocumentsTabPage(params Vulcan.__Usual[] args) : base(args) { }
    // prevent users with bad rights from changing - prevents assertion "Error with old folder
    // structure"
    public override void SetReadOnly(bool lValue)
    {
        // A request to make the page read-only is forwarded only when the user's room rights rank
        // above UserWrite. A request to clear read-only is not passed to the base.
        if (lValue)
        {
            if ((int)oProject.User.RoomRights > (int)Domain.PermissionLevel.UserWrite)
            {
                base.SetReadOnly(lValue);
            }
        }
    }
}
