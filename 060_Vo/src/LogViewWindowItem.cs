/*
 * Shows change-log records in a window split into a filter pane, a list pane and a comment pane.
 * SetLogViewType picks a view type, rebuilds the list columns, and collects the log record
 * managers for that type. It hands them to _BuildLogFilterDialog, which wraps them in filter
 * groups on a new filter dialog. SearchLog then asks that dialog for matching records and loads
 * them into the list, while selection changes pass the chosen records to the comment and diff
 * dialogs. QueryClose and Resize share the lClosing flag so pane sizing stops while the window is
 * closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class LogViewWindowItem : DBRecordListWindow2
{
    protected LogCommentDialogNew oCommentDialog;
    protected LogDiffDialog oDiffDialog;
    protected LogFilterDialog oFilterDialog;
    /// <summary>
    /// Set by QueryClose while a close is being attempted; Resize reads it to skip pane sizing.
    /// </summary>
    protected bool lClosing;
    /// <summary>
    /// Width of the filter pane, passed to each new LogFilterDialog and subtracted from the window
    /// width in Resize.
    /// </summary>
    protected int nFilterWidth;

    protected LogFilterGroupWithSearch oSearchGroup;

    /// <summary>
    /// Built anew by _BuildLogFilterDialog whenever the view is limited to one object, and handed
    /// to every log manager asked to limit itself.
    /// </summary>
    protected SearchViewWindowResult oLoadWithSearch;

    protected LogFilterGroupForLogs oFilterGroupForLogs;

    /// <summary>
    /// The view type last built by SetLogViewType; while a call passes the same type, nothing is
    /// rebuilt.
    /// </summary>
    protected string cCurrentViewType;

    /// <summary>
    /// Adds the columns shared by every log view. Callers add their own leading columns first, so
    /// these always follow them. oCommentDialog must already exist, because both branches call it.
    /// </summary>
    public override void _AddLogColumns(bool lUseChangeList)
    {
        this.AddSimpleColumnCON(Language.GetLang("LANG_FIELD"), new __Symbol("WHAT"), 15);
        this.AddSimpleColumnCON(Language.GetLang("LANG_OLD_VALUE"), new __Symbol("OLDVALUE"), 10);
        this.AddSimpleColumnCON(Language.GetLang("LANG_NEW_VALUE"), new __Symbol("NEWVALUE"), 12);
        this.AddSimpleReflectionColumn(Language.GetLang("LANG_TIME"), "When", 13);
        this.AddSimpleColumnCON(Language.GetLang("LANG_USERNAME"), new __Symbol("USER"), 10);
        // The change-list column and the comment dialog's change-list support are switched
        // together, so the two stay in step.
        if (lUseChangeList)
        {
            this.AddSimpleColumnCON(Language.GetLang("LANG_CHANGE_LIST"), new __Symbol("CHANGELISTNAME"), 9);
            oCommentDialog.EnableChangeList(true);
        }
        else
        {
            oCommentDialog.EnableChangeList(false);
        }

        this.AddSimpleColumnCON(Language.GetLang("LANG_LOG_NOTE"), new __Symbol("COMMENT"), 9);
        this.AddSimpleColumnCON(Language.GetLang("LANG_LOG"), new __Symbol("LOGNAME"), 10);
    }

    /// <summary>
    /// Used by the generic view types in SetLogViewType: item number and action columns, then the
    /// shared columns. The filter dialog is built with the number filter on, with no search
    /// manager, and with only the clear-search button.
    /// </summary>
    public override void _AddSimpleLogs(Vulcan.__Array aLogs, object oLimitToObject, string cLogViewSubType, bool lUseChangeList)
    {
        AddSimpleColumnCON(Language.GetLang("LANG_NO"), new __Symbol("ITEMNO"), 15);
        AddSimpleColumnCON(Language.GetLang("LANG_ACTION"), new __Symbol("ACTION"), 15);
        this._AddLogColumns(lUseChangeList);
        this._BuildLogFilterDialog(aLogs, oLimitToObject, cLogViewSubType, lUseChangeList, true, null, "", true, false);
        this.oListView.ContextMenu = (__Usual)new ContextMenu(new __Array(), this.oProject, 888, 888);
    }

    /// <summary>
    /// Article view: leading columns come from the article manager's own column definitions for
    /// ARTICLENUMBER and NAME. The only log source is the article data manager, and change lists
    /// are on.
    /// </summary>
    public override void _SetArticleLogSelectedView(Article oLimitToArticle)
    {
        this.Caption = (__Usual)(Language.GetLang("LANG_LOG") + " - " + Language.GetLang("LANG_ARTICLE"));
        Manager oManager = (Manager)oProject.ArticleManager;
        __Usual[] aFields = new __Usual[2]
        {
            new __Symbol("ARTICLENUMBER"),
            new __Symbol("NAME")
        };
        __Array aColumns = (__Array)oManager.DbRecordColumnsVAR(new __Array(), new __Array(aFields));
        uint nColumns = Functions.ALen(aColumns);
        // The array is 1-based in the loop but read with a 0-based index, so element nColumn - 1
        // is taken; for two columns, indexes 0 and 1 are read.
        for (uint nColumn = 1; nColumn <= nColumns; nColumn++)
        {
            DBRecordListColumn oColumn = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)nColumn - 1));
            // Each column is added as an access column through the ARTICLE symbol, keeping the
            // manager's name, width, type and include option.
            this.AddAccessColumn(((DBRecord)oColumn).Name, new __Symbol("ARTICLE"), oColumn.NameSym, oColumn.Width, oColumn.Type, oColumn.IncludeOption);
        }
        this._AddLogColumns(true);
        __Usual[] aLogManagers = new __Usual[1]
        {
            (__Usual)new LogRecordManagerArticleData(oProject)
        };
        __Array aLogs = new __Array(aLogManagers);
        this._BuildLogFilterDialog(aLogs, oLimitToArticle, "", true, false, (Manager)oProject.ArticleManager, Language.GetLang("LANG_SEARCH_ARTICLES"), false, false);
        this.oListView.ContextMenu = (__Usual)new ContextMenu(new __Usual[4] { (__Usual)new __Array(new __Usual[1] { 1320 }), (__Usual)oProject, 888, 888 });
    }

    /// <summary>
    /// Always replaces oFilterDialog with a new one, then builds the list of filter groups in this
    /// order: search group, logs group, date group, the optional change-list group, then the
    /// log-data group.
    /// </summary>
    public override void _BuildLogFilterDialog(Vulcan.__Array aLogs, object oLimitToObject, string cLogViewSubType, bool lUseChangeList, bool lIncludeNumberFilter, Torvoza.Galtenix.Classes.Manager oManager, string cSearchBorder, bool lOnlyClearSearchButton, bool lFixedSearch)
    {
        oFilterDialog = new LogFilterDialog(this, oProject, (__Usual)nFilterWidth);
        Vulcan.__Array aLogsSingleObject;
        __Array aGroups = new __Array();
        // When the view is limited to one object, only managers whose LimitToObject accepts it are
        // kept. For example, with three room managers where only the history and RST ones accept,
        // aLogsSingleObject holds those two.
        if (!Functions.Empty(__Usual.op_Implicit(oLimitToObject)))
        {
            aLogsSingleObject = new __Array();
            oLoadWithSearch = new SearchViewWindowResult(0, oProject);
            uint nLogsCount = Functions.ALen(aLogs);
            // lFirst is false for the first call and becomes true once any manager has accepted,
            // so each later manager is told whether an earlier one already took the object.
            bool lFirst = false;
            for (uint nLog = 1; nLog <= nLogsCount; nLog++)
            {
                LogRecordManager oLog = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)nLog - 1));
                if (oLog.LimitToObject(oLimitToObject, oLoadWithSearch, lFirst))
                {
                    lFirst = true;
                    Functions.AAdd(aLogsSingleObject, __Usual.op_Implicit(oLog));
                }
            }
        }
        else
        {
            aLogsSingleObject = aLogs;
        }
        // A search group exists when there is either a limiting object or a manager to search in;
        // the generic views pass neither and get no search group.
        if (!Functions.Empty(__Usual.op_Implicit(oLimitToObject)) || !Functions.Empty(__Usual.op_Implicit(oManager)))
        {
            oSearchGroup = new LogFilterGroupWithSearch(oProject, __Usual.op_Implicit(oManager), cSearchBorder, lOnlyClearSearchButton, lFixedSearch);
            Functions.AAdd(aGroups, __Usual.op_Implicit(oSearchGroup));
        }
        // With no managers left, as in the NONE view or when no manager accepted the object, no
        // groups are assigned to the dialog at all.
        if (Functions.ALen(aLogsSingleObject) > 0)
        {
            oFilterGroupForLogs = new LogFilterGroupForLogs(oProject, aLogsSingleObject, cLogViewSubType);
            Functions.AAdd(aGroups, __Usual.op_Implicit(oFilterGroupForLogs));
            Functions.AAdd(aGroups, (__Usual)new LogFilterGroupDate(oProject));
            if (lUseChangeList)
            {
                Functions.AAdd(aGroups, (__Usual)new LogFilterGroupChangelist(oProject));
            }
            LogFilterGroupLogData oFilterGroupLogData;
            (oFilterGroupLogData = new LogFilterGroupLogData(oProject)).IncludeNumberFilter = lIncludeNumberFilter;
            Functions.AAdd(aGroups, __Usual.op_Implicit(oFilterGroupLogData));
            oFilterDialog.SetFilterGroups = aGroups;
            oFilterDialog.SetSearchGroup = oSearchGroup;
        }
    }

    /// <summary>
    /// Purchase-occurrence view: one simple manager, no change list, no search manager, and a fixed
    /// search with only the clear button.
    /// </summary>
    public override void _SetPurchaseOccurrenceSelectedView(object oLimitToObject)
    {
        this.AddSimpleColumnCON(Language.GetLang("LANG_ACTION"), new __Symbol("ACTION"), 15);
        this._AddLogColumns(false);
        this.Caption = (__Usual)(Language.GetLang("LANG_LOG") + " - " + Language.GetLang("LANG_PURCHASE"));
        this._BuildLogFilterDialog(new Vulcan.__Array(new __Usual[1] { (__Usual)new LogRecordManagerSimplePurchaseOccurrence(oProject) }), oLimitToObject, "", false, false, null, "", true, true);
        this.oListView.ContextMenu = (__Usual)new ContextMenu(new __Usual[4] { (__Usual)new __Array(), (__Usual)oProject, 888, 888 });
    }

    /// <summary>
    /// Room view: leading columns come from the room manager's definitions for ROOMFUNCTIONNUMBER
    /// and FULLNAME, reached through the ROOM symbol, and change lists are on.
    /// </summary>
    public override void _SetRoomLogSelectedView(Room oLimitToRoom, string cLogViewSubType)
    {
        this.Caption = (__Usual)(Language.GetLang("LANG_LOG") + " - " + Language.GetLang("LANG_ROOM"));
        Manager oManager = (Manager)oProject.RoomManager;
        __Usual[] aFields = new __Usual[2]
        {
            (__Usual)new __Symbol("ROOMFUNCTIONNUMBER"),
            (__Usual)new __Symbol("FULLNAME")
        };
        __Array aColumns = (__Array)oManager.DbRecordColumnsVAR(new Vulcan.__Array(), new Vulcan.__Array(aFields));
        uint nColumns = Functions.ALen(aColumns);
        for (uint nColumn = 1; nColumn <= nColumns; nColumn++)
        {
            DBRecordListColumn oColumn = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)nColumn - 1));
            this.AddAccessColumn(((DBRecord)oColumn).Name, new __Symbol("ROOM"), oColumn.NameSym, oColumn.Width, oColumn.Type, oColumn.IncludeOption);
        }
        this._AddLogColumns(true);
        __Array aLogs = new __Array();
        // Room history is always included; the RFP and RST managers are added only when the
        // matching user rights value is below 4.
        Functions.AAdd(aLogs, (__Usual)new LogRecordManagerRoomHistory(oProject));
        if (oProject.User.RoomRights < 4)
        {
            Functions.AAdd(aLogs, (__Usual)new LogRecordManagerRoomRFP(oProject));
        }
        EquipmentListType oEquipmentListType;
        // One equipment-and-instance manager is added for each equipment list type, in enumeration
        // order; the try/finally disposes the enumerator even if adding throws.
        IEnumerator<EquipmentListType> SecondListType = ((IEnumerable<EquipmentListType>)oProject.RoomPreferencesManager.EquipmentListTypes).GetEnumerator();
        try
        {
            while (SecondListType.MoveNext())
            {
                oEquipmentListType = SecondListType.Current;
                Functions.AAdd(aLogs, (__Usual)new LogRecordManagerEquipmentAndInstance(oProject, oEquipmentListType));
            }
        }
        finally
        {
            IDisposable disposable = SecondListType as IDisposable;
            if (SecondListType is IDisposable)
            {
                disposable.Dispose();
            }
        }
        if (oProject.User.RoomSurfaceTreatmentRights < 4)
        {
            Functions.AAdd(aLogs, (__Usual)new LogRecordManagerRoomRST(oProject));
        }
        // The room object, if any, narrows the managers in _BuildLogFilterDialog, and the room
        // manager drives the search group.
        this._BuildLogFilterDialog(aLogs, oLimitToRoom, cLogViewSubType, true, false, (Manager)oProject.RoomManager, Language.GetLang("LANG_SEARCH_ROOMS"), false, false);
        this.oListView.ContextMenu = (__Usual)new ContextMenu(new __Usual[4] { (__Usual)new __Array(new __Usual[1] { 1320 }), (__Usual)oProject, 888, 888 });
    }

    /// <summary>
    /// Overridden with an empty body, so the base delete does not run for log rows.
    /// </summary>
    public override void Delete(params __Usual[] args)
    {
    }

    public override void DoOpen(DBRecord oItem)
    {
        if (Functions.Empty(__Usual.op_Implicit(oItem)))
        {
            oItem = this.GetSelectedDBRecord(new __Usual[0]);
        }
    }

    /// <summary>
    /// The comment dialog saves pending edits before its records are replaced, so a note typed for
    /// the previous selection goes to those records.
    /// </summary>
    public override __Usual ListViewSelectionChanged(params __Usual[] args)
    {
        Vulcan.__Usual oE = (args != null && args.Length >= 1) ? args[0] : Vulcan.__Usual._NIL;
        this.oCommentDialog.QuerySave(new __Usual[0]);
        __Array aLogRecords = this.GetSelectedDBRecords(new __Usual[0]);
        this.oCommentDialog.LogRecords = aLogRecords;
        // The diff dialog only shows a record when exactly one row is selected; for zero or
        // several rows it is given null.
        if (Functions.ALen(aLogRecords) == 1U)
        {
            this.oDiffDialog.SetLogRecord((LogRecordNew)__Usual.ToObject(aLogRecords.__GetElement(0)));
        }
        else
        {
            this.oDiffDialog.SetLogRecord(null);
        }
        base.ListViewSelectionChanged(new __Usual[1] { oE });
        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// lClosing is raised before the base and comment checks run, so resizes triggered during them
    /// are ignored. It ends up equal to the result, so a cancelled close clears it again.
    /// </summary>
    public override __Usual QueryClose(params __Usual[] args)
    {
        Vulcan.__Usual oE = (args != null && args.Length >= 1) ? args[0] : Vulcan.__Usual._NIL;
        this.lClosing = true;
        bool lReturn = (bool)base.QueryClose(new __Usual[1] { oE });
        // The comment dialog is only asked when the base allowed the close, because of the
        // short-circuit.
        lReturn = lReturn && (bool)this.oCommentDialog.QueryClose(new __Usual[1] { oE });
        this.lClosing = lReturn;
        return (Vulcan.__Usual)lReturn;
    }

    /// <summary>
    /// The base resize runs first. The panes are laid out only after both the filter and comment
    /// dialogs exist and no close is in progress.
    /// </summary>
    public override __Usual Resize(params __Usual[] args)
    {
        Vulcan.__Usual oRE = (args != null && args.Length >= 1) ? args[0] : Vulcan.__Usual._NIL;
        __Usual[] aResizeArgs = new __Usual[1] { oRE };
        base.Resize(aResizeArgs);
        if (!Functions.Empty(this.oFilterDialog) && !Functions.Empty(this.oCommentDialog))
        {
            if (this.lClosing)
            {
                return Vulcan.__Usual._NIL;
            }
            // For example, with a 1000 by 600 resize and nFilterWidth 200, the filter pane (pane
            // 1) is 200 by 600.
            __Usual[] aFilterPane = new __Usual[2] { (__Usual)new Dimension((__Usual)this.nFilterWidth, Functions.IVarGet(__Usual.ToObject(oRE), "Height")), (__Usual)1 };
            this.SetPaneSize(aFilterPane);
            // The list pane (pane 2) takes the width left and two thirds of the height: 800 by 400
            // in the example.
            __Usual[] aListPane = new __Usual[2] { (__Usual)new Dimension(Functions.IVarGet(__Usual.ToObject(oRE), "Width") - (__Usual)this.nFilterWidth,
        Functions.IVarGet(__Usual.ToObject(oRE), "Height") / (__Usual)3 * (__Usual)2), (__Usual)2 };
            this.SetPaneSize(aListPane);
            // The comment pane (pane 4) takes the same width and the remaining third: 800 by 200
            // in the example.
            __Usual[] aCommentPane = new __Usual[2] { (__Usual)new Dimension(Functions.IVarGet(__Usual.ToObject(oRE), "Width") - (__Usual)this.nFilterWidth,
        Functions.IVarGet(__Usual.ToObject(oRE), "Height") / (__Usual)3), (__Usual)4 };
            this.SetPaneSize(aCommentPane);
        }
        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// Saves any pending comment first, then loads the filter dialog's result into the list under a
    /// progress dialog.
    /// </summary>
    public override void SearchLog(params __Usual[] args)
    {
        this.oCommentDialog.QuerySave(new __Usual[0]);
        ProgressDialog oProgress;
        (oProgress = new ProgressDialog(__Usual.op_Implicit(this))).Show((__Usual)3);
        oProgress.AppendProgress(Language.GetLang("LANG_READING"));
        Vulcan.__Array aLogRecords = this.oFilterDialog.GetLogRecords(new __Usual[0]);
        oProgress.AppendProgress(Language.GetLang("LANG_FILLING_LIST"));
        this.Items = aLogRecords;
        // Shows the count as a status bar message, for example "42" followed by the localized
        // entries word; this is skipped when there is no status bar.
        if (!Functions.Empty(this.oStatusBar))
        {
            __Usual[] aMessage = new __Usual[1] { (__Usual)(Functions.AsString(Functions.ALen(aLogRecords)) + " " + Language.GetLang("LANG_ENTRIES")) };
            Functions.__InternalSend(this.StatusBar, "SetMessage", aMessage);
        }
        oProgress.EndDialog((__Usual)1);
    }

    /// <summary>
    /// Only updates the restriction description when a logs filter group exists and reports that it
    /// accepted the restriction.
    /// </summary>
    public override void SetLogFieldRestriction(string cFieldRestriction)
    {
        if (!Functions.Empty(__Usual.op_Implicit(this.oFilterGroupForLogs)) && this.oFilterGroupForLogs.SetLogFieldRestriction(cFieldRestriction))
        {
            this.oFilterDialog.UpdateRestrictionDesc(new __Usual[0]);
        }
    }

    public override void SetLogViewType(string cType, object oLimitToItem, string cLogViewSubType)
    {
        string cCaption = "";
        // Everything is rebuilt only on a type change. Calling again with the same type but a
        // different object leaves the current columns, managers and filter dialog in place.
        if (cType != this.cCurrentViewType)
        {
            // The outgoing view's column settings are written before the columns are cleared; on
            // the first call there is no previous type, so this is skipped.
            if (!Functions.Empty(this.cCurrentViewType))
            {
                _WriteColumnSettings(false);
            }
            this.ClearColumns(new __Usual[0]);
            DeleteAllColumns();
            if (cType == "ENUM_LOG_VIEW_TYPE_ROOM")
            {
                _SetRoomLogSelectedView((Room)oLimitToItem, cLogViewSubType);
            }
            else if (cType == "ENUM_LOG_VIEW_TYPE_ARTICLE")
            {
                _SetArticleLogSelectedView((Article)oLimitToItem);
            }
            else if (cType == "ENUM_LOG_VIEW_TYPE_PURCHASE_OCCURRENCE")
            {
                _SetPurchaseOccurrenceSelectedView(oLimitToItem);
            }
            else
            {
                __Array aLogs;
                // Only the zone view turns on change lists among the generic types.
                bool lUseChangeList = false;
                aLogs = new __Array();
                if (cType == "ENUM_LOG_VIEW_TYPE_PURCHASE")
                {
                    cCaption = Language.GetLang("LANG_PURCHASE");
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleTenderGroup(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleTender(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleOffer(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleAgreement(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleOrder(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleSupplier(oProject));
                }
                else if (cType == "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM")
                {
                    cCaption = Language.GetLang("LANG_STANDARD_ROOM");
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleStdRoomCoreLogs(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleStdRoomRFPLogs(oProject));
                    EquipmentListType oEquipmentListType;
                    // As in the room view, one standard-room equipment manager is added per
                    // equipment list type.
                    IEnumerator<EquipmentListType> SecondListType = ((IEnumerable<EquipmentListType>)oProject.RoomPreferencesManager.EquipmentListTypes).GetEnumerator();
                    try
                    {
                        while (SecondListType.MoveNext())
                        {
                            oEquipmentListType = SecondListType.Current;
                            Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleStdRoomEquipmentLogs(oProject, oEquipmentListType));
                        }
                    }
                    finally
                    {
                        IDisposable disposable = SecondListType as IDisposable;
                        if (SecondListType is IDisposable)
                        {
                            disposable.Dispose();
                        }
                    }
                    if (oProject.User.RoomSurfaceTreatmentRights < 4)
                    {
                        Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleStdRoomRSTLogs(oProject));
                    }
                }
                else if (cType == "ENUM_LOG_VIEW_TYPE_ZONE")
                {
                    cCaption = Language.GetLang("LANG_ZONES");
                    Functions.AAdd(aLogs, (__Usual)new ZoneLog(oProject));
                    lUseChangeList = true;
                }
                else if (cType == "ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM")
                {
                    cCaption = Language.GetLang("LANG_FUNCTION_PROGRAM");
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleFunctionProgramLogs(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleFunctionProgramLogProject(this.oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleFunctionProgramLogRoomLevel(this.oProject));
                }
                else if (cType == "ENUM_LOG_VIEW_TYPE_MIDAFEN")
                {
                    cCaption = Language.GetLang("LANG_MIDAFEN");
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerTdbSystemAndComponent(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleTdbSystem(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleTdbComponent(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleTdbStandardComponent(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleTdbMaintenance(oProject));
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleSupplier(oProject));
                }
                else if (cType == "ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT")
                {
                    cCaption = Language.GetLang("LANG_EXISTING_EQUIPMENT");
                    Functions.AAdd(aLogs, (__Usual)new LogRecordManagerSimpleExistingEquipment(oProject));
                }
                else
                {
                    cType = "ENUM_LOG_VIEW_TYPE_NONE";
                    cCaption = Language.GetLang("LANG_CHOOSE");
                    aLogs = new __Array();
                }
                this.Caption = (__Usual)(Language.GetLang("LANG_LOG") + " - " + cCaption);
                _AddSimpleLogs(aLogs, oLimitToItem, cLogViewSubType, lUseChangeList);
            }
            // Stored only after the view is built, so the settings key and DrawGroups use the
            // final type, including the NONE substitution.
            this.cCurrentViewType = cType;
            // Column settings are saved per view type under the class name, an underscore and the
            // type.
            this.oProperties.cUniqueSavedListColumnsKey = Functions.AsString(Functions.ClassName(this)) + "_" + cType;
            this.oFilterDialog.DrawGroups(cType);
            // The newly built filter dialog becomes the client of pane 1 before the list view is
            // built.
            this.SetPaneClient(new __Usual[2] { (__Usual)this.oFilterDialog, (__Usual)1 });
            this.BuildListView(new __Usual[0]);
        }
    }
}
