/*
 * A tab window that shows one record beside a list window and keeps the two in step. Load selects
 * the DETAIL tab and locks the tabs read-only when no item is given. It unlocks them again once a
 * real item arrives. NewItemAdded switches to the DETAIL page and loads a freshly added item
 * there. Notify passes item events back to oListWindow so the matching list row is added or
 * refreshed.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBItemTabInListWindow : DbItemTabWindow
    {
        public DBItemTabInListWindow(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Receives item updates from Notify; while it is null, Notify does nothing.
        /// </summary>
        protected ListAndTabWindow oListWindow;
        /// <summary>
        /// Read only when Load re-enables a disabled tab control, to decide whether editing is
        /// turned back on.
        /// </summary>
        protected bool lUserCanEdit;

        [ClipperCallingConvention(new string[] { "oItem", "lForceReload" })]
        public override bool Load(params __Usual[] aArgs)
        {
            bool lReturnValue;
            __Usual oItem = default(__Usual), lForceReload = default(__Usual);
            // Arguments are positional (oItem, lForceReload); any that are missing stay NIL and so
            // count as empty.
            if (aArgs != null && aArgs.Length > 0)
            {
                oItem = aArgs[0];
                if (aArgs.Length > 1)
                {
                    lForceReload = aArgs[1];
                }
            }

            // DETAIL is selected before the base load, so an empty load leaves the detail page
            // showing when the tabs are then disabled.
            if (VulcanRTFuncs.Functions.Empty(oItem))
            {
                oTabControl.SelectTab((__Usual)new __Symbol("DETAIL"));
            }
            lReturnValue = base.Load(oItem, lForceReload);
            // After an empty load the pane is disabled and read-only. The next non-empty load
            // re-enables it but turns editing back on only if lUserCanEdit is set. A load while
            // the control is already enabled leaves the read-only state as it is.
            if (VulcanRTFuncs.Functions.Empty(oItem))
            {
                oTabControl.Disable();
                SetReadOnly(true);
            }
            else if (global::Library.Functions.Control_IsDisabled(oTabControl))
            {
                oTabControl.Enable();
                if (lUserCanEdit)
                {
                    SetReadOnly(false);
                }
            }
            return lReturnValue;
        }

        public virtual void NewItemAdded(DBItem oItem)
        {
            // Switching to DETAIL first makes SelectedTabPage below refer to the detail page.
            if (oTabControl.SelectedTab != (__Usual)new __Symbol("DETAIL"))
            {
                oTabControl.SelectTab((__Usual)new __Symbol("DETAIL"));
            }

            // The page is checked by class name; if it is not a DBItemDetailWindow, the item is
            // not loaded and only a debug message is written.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTabControl.SelectedTabPage, "DBITEMDETAILWINDOW"))
            {
                DBItemDetailWindow oDetailWin = (DBItemDetailWindow)__Usual.ToObject(oTabControl.SelectedTabPage);
                // True is passed as the force-reload flag for the newly added item.
                oDetailWin.Load(oItem, true);
                oDetailWin.SetFocusInDefaultControl();
            }
            else
            {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: Tab window does not have a Detail pane of type DBItemDetailWindow!");
            }
        }

        [ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
        public override __Usual Notify(params __Usual[] aArgs)
        {
            __Usual sEvent = default(__Usual), oItem = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                sEvent = aArgs[0];
                if (aArgs.Length > 1)
                {
                    oItem = aArgs[1];
                }
            }
            // Events are forwarded only when a list window is attached and oItem is a non-empty
            // object; anything else is ignored.
            if (oListWindow != null && !VulcanRTFuncs.Functions.Empty(oItem) && VulcanRTFuncs.Functions.IsObject(oItem))
            {
                // Only #ADD is forwarded as ADD; every other event symbol is passed on as UPDATE
                // of an existing row.
                if (sEvent == (__Usual)new __Symbol("ADD"))
                {
                    oListWindow._UpdateItem((DBRecord)__Usual.ToObject(oItem), new __Symbol("ADD"));
                }
                else
                {
                    oListWindow._UpdateItem((DBRecord)__Usual.ToObject(oItem), new __Symbol("UPDATE"));
                }
            }

            return __Usual._NIL;
        }
    }
}
