/*
 * A dialog that hosts a tab control of tree pages and relays their events to a room view window.
 * Most operations act on whichever tab page is selected. Search nodes are added to or removed from
 * a LevelItemTreeWindow's tree, and mouse events are passed on with an offset corrected by this
 * dialog's origin. Focus, key and level-item changes go to oViewWindow. A tab switch freezes
 * redraw of the owner, drops any search node and then notifies the view window. Most methods
 * dereference oTabControl, oViewWindow or oRoomLevelTreeWindow directly, so these fields must be
 * assigned before those methods run.
 */
using ZoneTreeView = renraVo.ZoneTreeView;
namespace Pri.GalteNix
{
    using System.Runtime.InteropServices;
    using Languages;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using VulcanRTFuncs;
    using Vo.Library;
    using Vo.ProjectLibrary;
    using Class = Torvoza.Galtenix.Classes.LevelItem;

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class RoomTreeTab : DialogWindow
    {
        public RoomTreeTab(params Vulcan.__Usual[] args) : base(args) { }

        protected MyTabControl oTabControl;
        protected RoomViewWindow oViewWindow;
        protected RoomLevelTreeWindow oRoomLevelTreeWindow;
        protected ZoneTreeView oZoneTreeView;
        /// <summary>
        /// Works only when the selected page is a LevelItemTreeWindow with a non-empty tree. If the
        /// selected node is already the SEARCH node, only its caption is refreshed. Otherwise a new
        /// bold search node is built under ROOT. The caption is the LANG_SEARCH text, plus " -
        /// 'Area &gt; 10'" when the description is "Area &gt; 10"; an empty description leaves the
        /// text alone.
        /// </summary>
        public virtual void AddSearchLevel(Torvoza.Galtenix.Classes.SearchViewWindowResult oRes)
        {
            LevelItemTreeWindow oTree;
            TreeViewItem searchItem;
            TreeView treeView;
            string name = "";
            if (!Functions.IsInstanceOfUsual(((TabControl)this.oTabControl).SelectedTabPage, "LEVELITEMTREEWINDOW"))
            {
                return;
            }
            oTree = (LevelItemTreeWindow)__Usual.ToObject(((TabControl)this.oTabControl).SelectedTabPage);
            name = oRes.WhereConditionDescription;
            if (Functions.Empty(oTree.TreeView))
            {
                return;
            }
            treeView = oTree.TreeView;
            searchItem = (TreeViewItem)__Usual.ToObject(treeView.GetSelectedItem());
            if (Functions.Empty(searchItem) || !(searchItem.NameSym == new __Symbol("SEARCH")))
            {
                searchItem = new TreeViewItem();
                searchItem.Bold = true;
                searchItem.NameSym = new __Symbol("SEARCH");
                searchItem.Value = __Usual.op_Implicit(new SearchLevelItem(0, "Search", (Torvoza.Galtenix.Classes.Project)null));
                searchItem.TextValue = Language.GetLang("LANG_SEARCH") + (Functions.Empty(name) ? "" : (" - '" + name + "'"));
                searchItem.StateImageIndex = 3;
                // The selected node may be some other node while an older search node still
                // exists, so deleting first keeps a single node under the SEARCH symbol.
                treeView.DeleteItem(new __Symbol("SEARCH"));
                treeView.AddItem(new __Symbol("ROOT"), searchItem);
                // Selecting and scrolling to the new node makes it the selected item, so the next
                // call takes the refresh branch.
                treeView.SelectItem(new __Symbol("SEARCH"));
                treeView.EnsureVisible(new __Symbol("SEARCH"));
            }
            else
            {
                searchItem.TextValue = Language.GetLang("LANG_SEARCH") + (Functions.Empty(name) ? "" : (" - '" + name + "'"));
                // Changing TextValue alone does not update the tree control; the item's attributes
                // are pushed back here so the new caption is shown.
                treeView.SetItemAttributes(searchItem);
            }
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual Class GetSelectedLevelItem(params __Usual[] args)
        {
            if (Functions.IsInstanceOfUsual(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage, "LEVELITEMTREEWINDOW"))
            {
                Vo.ProjectLibrary.LevelItemTreeWindow oWindow = (Vo.ProjectLibrary.LevelItemTreeWindow)__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage);
                return oWindow.GetSelectedLevelItem();
            }
            return null;
        }

        public virtual void ChildGotFocus(__Symbol symChildInFocus, object oSelectedObject)
        {
            oViewWindow.ChildGotFocus(symChildInFocus, oSelectedObject);
        }

        /// <summary>
        /// Forwarded only when the tab control is set, the selected page is a Window and that page
        /// has a DOMOUSEDRAG method. For example, nOffset 120 with an Origin Y of 20 reaches the
        /// page as 100. Returns false when nothing handles the drag.
        /// </summary>
        public virtual bool DoMouseDrag(MouseEvent oMouseEvent, __Array aObjects, int nOffset)
        {
            if (!Functions.Empty(this.oTabControl) && Functions.IsInstanceOfUsual(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage, "WINDOW"))
            {
                if (Functions.IsMethod(__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage), "DOMOUSEDRAG"))
                {
                    nOffset -= (int)(Functions.IVarGet(__Usual.ToObject(this.Origin), "Y"));
                    return ((bool)(Functions.Send(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage, new __Symbol("DOMOUSEDRAG"), oMouseEvent, aObjects, nOffset)));
                }
            }
            return false;
        }

        /// <summary>
        /// With lForce the SEARCH node is always deleted if the tree exists. Without it, the node
        /// is deleted only when a node is selected and that node is not the search node itself, so
        /// a search the user is viewing survives.
        /// </summary>
        public virtual void ClearSearchLevel(bool lForce)
        {
            if (!Functions.IsInstanceOfUsual(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage, "LEVELITEMTREEWINDOW"))
            {
                return;
            }
            LevelItemTreeWindow oTree = (LevelItemTreeWindow)__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage);
            if (!Functions.Empty(oTree) && !Functions.Empty(oTree.TreeView))
            {
                TreeViewItem searchItem = (TreeViewItem)__Usual.ToObject(oTree.TreeView.GetSelectedItem());
                if (lForce || (!Functions.Empty(searchItem) && !(searchItem.NameSym == new __Symbol("SEARCH"))))
                {
                    oTree.TreeView.DeleteItem(new __Symbol("SEARCH"));
                }
            }
            return;
        }

        /// <summary>
        /// Exposes the symbol of the selected tab rather than the page window.
        /// </summary>
        public virtual __Symbol CurrentTab
        {
            get
            {
                return (__Symbol)(((Vulcan.VO.TabControl)this.oTabControl).SelectedTab);
            }

        }

        /// <summary>
        /// Focus goes straight to the selected page, cast to Window.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override __Usual SetFocus(params __Usual[] args)
        {
            ((Window)__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage)).SetFocus();
            return __Usual._NIL;
        }

        public virtual void DoMouseButtonUp(MouseEvent oMouseEvent, __Array aObjects, int nOffset)
        {
            if (!Functions.Empty(this.oTabControl) && Functions.IsInstanceOfUsual(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage, "WINDOW"))
            {
                if (Functions.IsMethod(__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage), "DOMOUSEBUTTONUP"))
                {
                    nOffset -= (int)(Functions.IVarGet(__Usual.ToObject(this.Origin), "Y"));
                    Functions.Send(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage, new __Symbol("DOMOUSEBUTTONUP"), oMouseEvent, aObjects, nOffset);
                }
            }
            return;
        }

        /// <summary>
        /// When leaving a RoomLevelTreeWindow page, the room tab window is asked to close first.
        /// Its answer is not used: the base class alone decides whether the switch goes ahead.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oControlNotifyEvent" })]
        public override __Usual TabSelectionChanging(params __Usual[] args)
        {
            __Usual oControlNotifyEvent = (args != null && args.Length>0?args[0]:__Usual._NIL);
            if (Functions.IsInstanceOfUsual(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage, "ROOMLEVELTREEWINDOW"))
            {
                RoomTabWindow oWindow = ((RoomListAndTabWindow)this.oViewWindow.RoomViewTabWindow.RoomListWindow).TabWindow;
                if (!(oWindow == null))
                {
                    oWindow.QueryClose();
                }
            }
            return base.TabSelectionChanging(oControlNotifyEvent);
        }

        public virtual void LevelItemChanged(Class oLI)
        {
            oViewWindow.LevelItemChanged(oLI);
        }

        [ClipperCallingConvention(new string[] { "oLevelItem" })]
        public virtual void LevelItemUpdated(params __Usual[] args)
        {
            __Usual oLevelItem = (args != null && args.Length>0?args[0]:__Usual._NIL);
            // This is a reference comparison. The view window is refreshed only when the updated
            // item is the one selected in the current tree page.
            if ((object)this.GetSelectedLevelItem() == Vulcan.__Usual.ToObject(oLevelItem))
            {
                oViewWindow.LevelItemChanged((Class)__Usual.ToObject(oLevelItem));
            }
        }

        [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
        public virtual __Usual OnKey(params __Usual[] args)
        {
            // The key code is relayed with this dialog as the sender, not the control that
            // received it.
            __Usual oControl = (args != null && args.Length>0?args[0]:__Usual._NIL), wKeyCode = (args != null && args.Length>1?args[1]:__Usual._NIL);
            oViewWindow.OnKey(this, wKeyCode);
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { "oControl", "lNext" })]
        public virtual __Usual OnTabKey(params __Usual[] args)
        {
            // As with OnKey, the view window receives this dialog and the direction flag.
            __Usual oControl = (args != null && args.Length>0?args[0]:__Usual._NIL), lNext = (args != null && args.Length>1?args[1]:__Usual._NIL);
            oViewWindow.OnTabKey(this, lNext);
            return __Usual._NIL;
        }

        /// <summary>
        /// Read-only access to the room level tree page kept in oRoomLevelTreeWindow.
        /// </summary>
        public virtual RoomLevelTreeWindow RoomLevelTreeWindow
        {
            get
            {
                return oRoomLevelTreeWindow;
            }

        }

        public virtual Window SelectedTabPage
        {
            get
            {
                return (Window)__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage);
            }

        }

        /// <summary>
        /// Selects a tab by its name string; the TabSelect override then handles the switch.
        /// </summary>
        public virtual void SelectTabPage(string cTabName)
        {
            ((Vulcan.VO.TabControl)this.oTabControl).SelectTab(cTabName);
        }

        /// <summary>
        /// Redraw of the owner window is locked for the whole switch, so the base selection, search
        /// removal and view update appear as one repaint. Passing null afterwards releases the
        /// lock.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oCNE" })]
        public override unsafe __Usual TabSelect(params __Usual[] args)
        {
            __Usual oCNE = (args != null && args.Length>0?args[0]:__Usual._NIL);
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)Functions.__InternalSend(this.Owner , "Handle"));
            base.TabSelect(oCNE);
            // A forced clear always removes the SEARCH node from the newly selected page, so a
            // search never carries over to the next visit.
            ClearSearchLevel(true);
            // The newly selected page is passed on cast as a LevelItemTreeWindow.
            oViewWindow.RoomTabChanged((Vo.ProjectLibrary.LevelItemTreeWindow)__Usual.ToObject(((Vulcan.VO.TabControl)this.oTabControl).SelectedTabPage));
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            return __Usual._NIL;
        }

        // RoomViewWindow's model viewer switches: the viewer and the model data flag go to every
        // tree page that takes them, as RoomViewTabWindow hands them to its pages.
        public virtual void SetIfcViewer(IfcViewerWindow oViewer)
        {
            // Tab pages are indexed from 1 to TabCount inclusive. Pages without an IFCVIEWER
            // assign are skipped, so every page is visited but only some receive the viewer.
            for (int nI = 1; nI <= (int)this.oTabControl.TabCount; nI++)
            {
                object oPage = __Usual.ToObject(this.oTabControl.GetTabPage((__Usual)nI));
                if (Functions.IsAssign(oPage, "IFCVIEWER"))
                    Functions.IVarPut(oPage, "IFCVIEWER", __Usual.op_Implicit(oViewer));
            }
        }

        public virtual void ShowIfcData(bool lShow)
        {
            // Uses the same 1-based loop; only pages that can accept SHOWIFCDATA receive the flag.
            for (int nI = 1; nI <= (int)this.oTabControl.TabCount; nI++)
            {
                object oPage = __Usual.ToObject(this.oTabControl.GetTabPage((__Usual)nI));
                if (Functions.IsAssign(oPage, "SHOWIFCDATA"))
                    Functions.IVarPut(oPage, "SHOWIFCDATA", (__Usual)lShow);
            }
        }

        /// <summary>
        /// Only the room level tree page is updated here; other tab pages are left unchanged.
        /// </summary>
        public virtual void UpdateIfcStatusForSelectedAndParentLevels()
        {
            this.oRoomLevelTreeWindow.UpdateIfcStatusForSelectedAndParentLevels();
        }
    }
}
