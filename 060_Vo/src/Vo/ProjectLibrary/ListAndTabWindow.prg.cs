/*
 * A record list window whose second pane shows either oTabWindow, a tabbed editor for one record,
 * or oMultiEditDialog, used when several rows are selected and multiple editing is allowed.
 * SetEditSingleView swaps between the two, and lSingleEditMode records which one is current. Add,
 * Delete and ListViewSelectionChanged call it before loading the pane. oLastChangedItem remembers
 * the record last loaded by a selection change, so reselecting that record does not reload it.
 * QueryClose asks the active pane as well as the base class, and Notify refreshes the list row of
 * a saved record.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Languages;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ListAndTabWindow : DBRecordListWindow2
    {
        public ListAndTabWindow(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Show and the F3 key set focus on this box, which relies on _AddSearchBanner having
        /// created it.
        /// </summary>
        protected OneBandSearchSLE oSLE;
        protected DBItemTabInListWindow oTabWindow;
        protected bool lUserCanDeleteFromList;
        protected bool lUserCanEdit;
        protected bool lEnableMultipleEdit;
        protected MultipleDBItemDetailDialog oMultiEditDialog;
        /// <summary>
        /// True while oTabWindow is the pane client. It starts false, so the first
        /// SetEditSingleView(true) installs the tab window.
        /// </summary>
        protected bool lSingleEditMode;
        /// <summary>
        /// Record last loaded into oTabWindow by a selection change; compared by reference.
        /// </summary>
        protected DBRecord oLastChangedItem;

        [ClipperCallingConvention(new string[] { })]
        public virtual void _AddSearchBanner(params __Usual[] aArgs)
        {
            oSLE = new OneBandSearchSLE(__Usual.op_Implicit(this), ToolBar, (__Usual)(-1), (__Usual)new Point((__Usual)255, (__Usual)4), (__Usual)new Dimension((__Usual)60, (__Usual)40));
            oSLE.SetStyle((__Usual)0x00800000u, (__Usual)false);
            oSLE.SetStyle((__Usual)0x00001000u, (__Usual)false);
            oSLE.SetCueBanner((__Usual)Language.GetLang("LANG_F3_BRINGS_YOU_HERE"));
            oSLE.Show();
            // The search box becomes the tool bar band #SEARCHBAND, labelled with the localized
            // search text.
            VulcanRTFuncs.Functions.__InternalSend(ToolBar, "AddBand", new __Usual[] { (__Usual)new __Symbol("SEARCHBAND"), __Usual.op_Implicit(oSLE), (__Usual)(-1), (__Usual)180, (__Usual)20, (__Usual)Language.GetLang("LANG_SEARCH") });
        }

        public override void Add(DBRecord oDBRecord)
        {
            // The single-record view is installed before the base add, so the new item goes to the
            // tab window rather than the multi-edit dialog.
            SetEditSingleView(true);
            base.Add(oDBRecord);
            // Only DBItem records are passed to the tab window; other DBRecord types are only
            // added to the list.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDBRecord), "DBITEM"))
            {
                DBItem oDBItem;
                oDBItem = (DBItem)oDBRecord;
                oTabWindow.NewItemAdded(oDBItem);
            }
        }

        [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
        public override void OnKeyDown(params __Usual[] aArgs)
        {
            __Usual oControl = default(__Usual), wKeyCode = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                oControl = aArgs[0];
                if (aArgs.Length > 1)
                {
                    wKeyCode = aArgs[1];
                }
            }
            // The base handler runs first for every key.
            base.OnKeyDown(oControl, wKeyCode);

            // 114 is the Win32 virtual-key code for F3, which jumps to the search box.
            if (wKeyCode == (__Usual)114u)
            {
                oSLE.SetFocus();
            }

            // Ctrl+C: 67 is the C key and 17 is Control, and GetKeyState is negative while a key
            // is down. Copying needs full equipment rights, and with Shift (16) also held,
            // CopyMultiple is called instead of Copy.
            if (wKeyCode == (__Usual)67 && VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0)
            {
                if (oProject.User.EquipmentRights == global::Domain.PermissionLevel.Full)
                {
                    if (VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0)
                    {
                        CopyMultiple();
                    }
                    else
                    {
                        Copy();
                    }
                }
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] aArgs)
        {
            // Without delete rights the whole call is ignored, the base Delete included.
            if (lUserCanDeleteFromList)
            {
                base.Delete();
                // Once the list is empty, the tab window is shown and loaded with no item, which
                // its Load turns into a disabled, read-only pane.
                if (oListView.ItemCount == (__Usual)0)
                {
                    SetEditSingleView(true);
                    oTabWindow.Load(__Usual.op_Implicit((DBRecord)null), (__Usual)true);
                }
            }
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual ListViewSelectionChanged(params __Usual[] aArgs)
        {
            DBRecord oItem;
            __Array aItems;
            // The tab window is asked before the selection is acted on; the return value is not
            // used.
            oTabWindow.QueryClose();
            // With several rows selected and both flags set, the multi-edit dialog is shown and
            // loaded with every selected record.
            if (SelectedCount > 1 && lEnableMultipleEdit && lUserCanEdit)
            {
                SetEditSingleView(false);
                aItems = GetSelectedDBRecords();
                oMultiEditDialog.LoadMultiple(aItems);
            }
            oItem = GetSelectedDBRecord();
            // Reselecting the record already loaded skips the reload. If it is now the only
            // selected row, the single view is put back.
            if ((object)oLastChangedItem == (object)oItem)
            {
                if (SelectedCount == 1)
                {
                    SetEditSingleView(true);
                }
                return __Usual._NIL;
            }
            // A new record is loaded only for a single selection, or for any selection when the
            // user cannot edit. For example, three rows selected with editing allowed load nothing
            // into the tab window.
            if (oItem != null && (object)oItem != (object)oLastChangedItem && (SelectedCount == 1 || !lUserCanEdit))
            {
                oLastChangedItem = oItem;
                global::Library.Functions.ShowWaitCursor();
                SetEditSingleView(true);
                // oItem is non-null inside this block, so Load runs each time; false means it is
                // not forced.
                if (oItem != null || Empty)
                {
                    oTabWindow.Load(__Usual.op_Implicit(oItem), (__Usual)false);
                }

                global::Library.Functions.ShowNormalCursor();
            }
            return __Usual._NIL;
        }

        public virtual void Search(string cSearch)
        {
            // Subclasses replace this. This version logs an error, clears the list data and
            // redraws the list empty.
            global::Library.Functions.DebugOutput((__Usual)"ERROR: Search must be overwritten");
            aItems = new __Array(new __Usual[0]);
            base.RefreshListView();
        }

        [ClipperCallingConvention(new string[] { "sEvent", "uExtra" })]
        public override __Usual Notify(params __Usual[] aArgs)
        {
            __Usual sEvent = default(__Usual), uExtra = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                sEvent = aArgs[0];
                if (aArgs.Length > 1)
                {
                    uExtra = aArgs[1];
                }
            }
            // Only #SAVE with a non-empty object refreshes that record's row; other events are
            // ignored.
            if (sEvent == (__Usual)new __Symbol("SAVE") && !VulcanRTFuncs.Functions.Empty(uExtra) && VulcanRTFuncs.Functions.IsObject(uExtra))
            {
                _UpdateItem((DBRecord)__Usual.ToObject(uExtra), new __Symbol("UPDATE"));
            }
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual QueryClose(params __Usual[] aArgs)
        {
            bool lCanClose = false;
            __Usual oEvent = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                oEvent = aArgs[0];
            }

            // Only the pane currently in use is asked.
            if (lSingleEditMode)
            {
                lCanClose = (bool)oTabWindow.QueryClose(oEvent);
            }
            else if (lEnableMultipleEdit)
            {
                lCanClose = (bool)oMultiEditDialog.QueryClose(oEvent);
            }

            // The base QueryClose runs even after the pane refuses, and both must agree for the
            // window to close.
            return (__Usual)((bool)base.QueryClose(oEvent) && lCanClose);
        }

        public virtual void SetEditSingleView(bool lToSingleView)
        {
            // A call with the mode already in effect does nothing, so callers may call it on every
            // selection change.
            if (lToSingleView == lSingleEditMode)
            {
                return;
            }
            lSingleEditMode = lToSingleView;

            if (lToSingleView)
            {
                SetPaneClient(__Usual.op_Implicit(oTabWindow), (__Usual)2);
                return;
            }
            // Leaving single mode while multiple editing is disabled clears lSingleEditMode but
            // leaves the pane client as it was.
            if (lEnableMultipleEdit)
            {
                SetPaneClient(__Usual.op_Implicit(oMultiEditDialog), (__Usual)2);
            }
        }

        [ClipperCallingConvention(new string[] { "n" })]
        public override __Usual Show(params __Usual[] aArgs)
        {
            __Usual n = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                n = aArgs[0];
            }
            base.Show(n);
            // The search box takes focus as soon as the window is shown.
            oSLE.SetFocus();
            return __Usual._NIL;
        }
    }
}
