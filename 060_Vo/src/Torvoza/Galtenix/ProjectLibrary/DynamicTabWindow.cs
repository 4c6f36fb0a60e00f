/*
 * Hosts a DynamicTabDialog in one pane of a split window and ties the window's edit state to it.
 * Pages report edits through Notify with EDITED and SAVED, which toggles lEdited and adds or
 * removes a caption suffix. _QuerySave reads lEdited to decide whether to ask Yes/No/Cancel before
 * the window closes or loads another record. Records arrive through FillDataSavingFirst or Load,
 * which put the DBItem into the FieldDataManager and hand that manager to the tab dialog. Redraw
 * throws the dialog away, draws a new one with the stored cache filter, window cache and drawer
 * properties, reloads the current item and reselects the previously selected flag.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;


using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.ProjectLibrary
{
    public class @DynamicTabWindow : NextPrevSplitWindow
    {
        /// <summary>
        /// Shown in pane nPane. Redraw replaces it with a new instance, so a reference kept to the
        /// old one no longer matches the window after a redraw.
        /// </summary>
        protected @DynamicTabDialog oTabDialog;
        public @DynamicTabWindow() : base()
        {
            return;
        }

        /// <summary>
        /// Set by Notify on EDITED and cleared on SAVED. It decides whether _QuerySave prompts and
        /// whether the caption currently ends with the edited suffix.
        /// </summary>
        protected bool lEdited;
        protected bool lIsReadOnly;
        /// <summary>
        /// Holds the current DBItem. While it is null, Load refuses every record and _QuerySave
        /// returns true without prompting.
        /// </summary>
        protected FieldDataManager oFieldDataManager;
        protected IDynamicCacheFilter oDynamicCacheFilter;
        protected WindowCache oWindowCache;
        protected TabWindowDrawerProperties oTabWindowDrawerProperties;
        protected bool lDrawButtonPane;
        /// <summary>
        /// Passed to DrawTabs, together with oWindowCache, the drawer properties and
        /// lDrawButtonPane, each time the dialog is drawn.
        /// </summary>
        protected int nTabControlHeight;
        protected int nPane;

        /// <summary>
        /// Returns true when the window may proceed (close or load another record) and false only
        /// on Cancel, a failed save or an unexpected answer. With no field data manager there is nothing to save,
        /// so it always returns true.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override bool _QuerySave(params __Usual[] arglist)
        {
            bool RetVal;
            int nChoice;
            if (oFieldDataManager != null)
            {
                if (lEdited)
                {
                    SetFocus();
                    nChoice = global::Library.Functions.YesNoCancelBox(Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
                }
                else
                {
                    // An unedited record takes the 0 branch and ends with true, so the caller goes
                    // ahead without a prompt.
                    nChoice = 0;
                }

                switch (nChoice)
                {
                    case 0:
                        //Stay
                        break;

                    case 1:
                        //Save
                        if (!Save())
                        {
                            RetVal = false;
                            goto DoEpilog;
                        }
                        break;

                    case 2:
                        //Don't save
                        Notify(new __Symbol("SAVED"));
                        break;

                    case 3:
                        //Cancel
                        RetVal = false;
                        goto DoEpilog;

                    default:
                        global::Library.Functions.ErrorMsgBox("", "DynamicTabDialog:_QuerySave() - Unknown error: " + VulcanRTFuncs.Functions.AsString(nChoice), this);
                        RetVal = false;
                        goto DoEpilog;
                }

                RetVal = true;
            }
            else
            {
                //No data, we can close
                RetVal = true;
            }

            DoEpilog:
            return RetVal;
        }

        public override DBItem CreateDbItemFromId(int nId)
        {

            // Reports an error and returns null; FillDataSavingFirst treats that null as a failure
            // and shows its own message as well.
            global::Library.Functions.ErrorMsgBox("", "DynamicTabWindow:CreateDbItemFromId() Must be overwritten by all windows navigating on ListWindows.", this);
            DoEpilog:
            return default(DBItem);
        }

        public override bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
        {
            if (lSavingFirst)
            {
                // Cancel, a failed save or an unknown answer stops the load before the current
                // item is replaced.
                if (!_QuerySave()) { return false; }
            }

            if (oFieldDataManager == null || oItem == null)
            {
                return false;
            }

            DisableEnableToolBarItems();
            // The item must be set first, because the dialog is given the manager and reads the
            // record from it.
            oFieldDataManager.Item = oItem;
            return oTabDialog.Load(oFieldDataManager, lForceReload);
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] arglist)
        {
            __Usual oE = arglist != null && arglist.Length > 0 ? arglist[0] : __Usual._NIL;

            __Usual RetVal;
            bool lQueryClose = (bool)base.QueryClose(oE);
            // Both calls run before their results are combined, so the save prompt still appears
            // when the base has already refused to close.
            bool lQuerySave = _QuerySave();
            // Both must be ok
            RetVal = (__Usual)(lQueryClose && lQuerySave);
            DoEpilog:
            return RetVal;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void DrawDynamicTabDialog(params __Usual[] arglist)
        {
            // The dialog becomes the client of pane nPane before its tabs are drawn.
            SetPaneClient(new __Usual(oTabDialog), new __Usual(nPane));

            // Draw dynamic tabs with cache
            oTabDialog.DynamicCacheFilter = oDynamicCacheFilter;
            // The filter assigned just above is already in place when the tabs are built from
            // oWindowCache.
            oTabDialog.DrawTabs(oWindowCache, oTabWindowDrawerProperties, nTabControlHeight, lDrawButtonPane);
            DoEpilog:
            return;
        }

        public override IDynamicCacheFilter DynamicCacheFilter
        {
            get
            {
                IDynamicCacheFilter RetVal;

                // Return
                RetVal = oDynamicCacheFilter;

                DoEpilog:
                return RetVal;
            }

            set
            {
                // The value must be stored before Redraw runs, because Redraw rebuilds the dialog
                // and DrawDynamicTabDialog gives oDynamicCacheFilter to the new one.
                oDynamicCacheFilter = value;

                // Redraw dynamic tabs with cache
                Redraw();
                DoEpilog:
                return;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void EnableAccelerators(params __Usual[] arglist)
        {
            // Fix accelerators
            // Only enable tab and shift-tab in dynamic tab windows (CTRL-Tab conflicting with several operations leading to problems)

            Accelerator = new __Usual(new _Accelerator(new __Usual(9)));
            DoEpilog:
            return;
        }

        public override bool FillDataSavingFirst(__Usual xin)
        {
            bool RetVal;

            DBItem oItem;
            if (VulcanRTFuncs.Functions.IsNumeric(xin))
            {
                // A numeric argument such as 42 becomes CreateDbItemFromId(42). In this class that
                // call yields null, so the error below follows unless a subclass overrides it.
                oItem = CreateDbItemFromId((int)xin);
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "DBITEM"))
            {
                oItem = (DBItem)__Usual.ToObject(xin);
            }
            else
            {
                oItem = null;
            }

            if (oItem == null)
            {
                global::Library.Functions.ErrorMsgBox("", "DynamicTabWindow:FillDataSavingFirst() - Unable to fill item: " + VulcanRTFuncs.Functions.AsString(xin), this);
                RetVal = false;
                goto DoEpilog;
            }

            // Queries a save first and forces a reload of the chosen item.
            RetVal = Load(oItem, true, true);
            DoEpilog:
            return RetVal;
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuCommand(params __Usual[] arglist)
        {
            __Usual oEvent = arglist != null && arglist.Length > 0 ? arglist[0] : __Usual._NIL;

            // The base handles the event first. This method then returns NIL whatever the base
            // returned.
            base.MenuCommand(oEvent);

            // Only item ids 1123 and 1124 are handled here; any other id is left to the base call
            // above.
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1123)
            {
                //Next tab
                oTabDialog.SelectNextFlag(true);
            }
            else
            {
                if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1124)
                {
                    //Previous tab
                    oTabDialog.SelectNextFlag(false);
                }
            }


            DoEpilog:
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { "sEvent", "uParam" })]
        public override __Usual Notify(params __Usual[] arglist)
        {
            __Usual sEvent = arglist != null && arglist.Length > 0 ? arglist[0] : __Usual._NIL;
            __Usual uParam = arglist != null && arglist.Length > 1 ? arglist[1] : __Usual._NIL;

            string cCaption = "";
            // The !lEdited guard adds the suffix only once, however many EDITED events arrive.
            if (sEvent == new __Symbol("EDITED") && !lEdited)
            {
                //Action
                cCaption = (string)Caption;
                cCaption += Language.Language.GetLang("LANG_DATA_EDITED");
                Caption = cCaption;
                lEdited = true;
            }
            else
            {
                if (sEvent == new __Symbol("SAVED") && lEdited)
                {
                    //Action
                    cCaption = (string)Caption;
                    // Drops as many trailing characters as the suffix is long. A 10-character
                    // caption with a 2-character suffix keeps its first 8 characters, so this
                    // works only while the suffix still ends the caption.
                    cCaption = VulcanRTFuncs.Functions.SubStr(cCaption, 1, cCaption.Length - Language.Language.GetLang("LANG_DATA_EDITED").Length);
                    Caption = cCaption;
                    lEdited = false;
                }
            }


            __Usual RetVal = __Usual._NIL;

            return RetVal;
        }

        [ClipperCallingConvention(new string[] { })]
        public override unsafe void Redraw(params __Usual[] arglist)
        {
            // Redraw dynamic tabs
            string cFlag = "";

            Pointer = new __Usual(new Vulcan.VO.Pointer(new __Usual(5)));
            // LockWindowUpdate stops this window from painting until it is called with null below,
            // so the teardown and rebuild are not drawn step by step.
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());

            // Remember the selected flag
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual((oTabDialog.TabControl).SelectedTabPage, "DYNAMICFLAGWINDOW"))
            {
                DynamicFlagWindow oTab = (DynamicFlagWindow)__Usual.ToObject((oTabDialog.TabControl).SelectedTabPage);
                cFlag = oTab.FlagNo;
            }


            // Remove and create the pane client again (must be new because of possible new outlook style)
            _QuerySave();
            // The old dialog is ended before a new one is created for the same window and project.
            oTabDialog.EndDialog(new __Usual(1));
            oTabDialog = new DynamicTabDialog(new __Usual(this), new __Usual(oProject));
            DrawDynamicTabDialog();

            // Re-load the data
            Load(oFieldDataManager.Item, false, true);

            // Load above passes false for saving first because the query has already run, and true
            // to force the record into the new dialog. The flag is reselected only if one was
            // remembered.
            if (!VulcanRTFuncs.Functions.Empty(cFlag))
            {
                oTabDialog.SelectFlag(cFlag);
            }


            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            // Pointer values 5 and 6 bracket the rebuild, and the second is set only after
            // painting is unlocked.
            Pointer = new __Usual(new Vulcan.VO.Pointer(new __Usual(6)));
            DoEpilog:
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] arglist)
        {
            bool RetVal;

            // SAVED is sent only if the dialog save succeeds, so the edited marker is kept
            // when the save fails.
            bool lRetVal = oTabDialog.Save();
            if (lRetVal)
            {
                Notify(new __Symbol("SAVED"));
            }
            RetVal = lRetVal;
            DoEpilog:
            return RetVal;
        }

        public override void SetReadOnly(bool lValue)
        {
            lIsReadOnly = lValue;
            // The flag is kept in lIsReadOnly and also passed to the dialog that is current at the
            // time of the call.
            oTabDialog.SetReadOnly(lValue);
            DoEpilog:
            return;
        }
    }
}
