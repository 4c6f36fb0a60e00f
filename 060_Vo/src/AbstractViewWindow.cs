/*
 * Coordinates a split window that pairs a level tree with a record list, and remembers which of
 * the two last reported focus so that focus, IFC syncing and context-menu checks reach the right
 * pane. The tree and list report focus through TreeWindowGotFocus and ListWindowGotFocus, which
 * set sWindowInFocus. Dispatch reads that field to hand focus back when message 7 arrives, and
 * IfcSync reads it to pick the pane to sync. SwitchIfcDataView and SwitchIfcViewer first let the
 * base class flip its flags, then copy the new state into both child windows and their context
 * menus. Neither child window is assigned in this class, so both must be set before those calls.
 */
using System;using System.Runtime.CompilerServices; using System.Runtime.InteropServices; using Vulcan;using Vulcan.Internal;using Vulcan.VO;using Torvoza.Galtenix; using Torvoza.Galtenix.Language; using Torvoza.Galtenix.Classes;
using Library;

using VulcanRTFuncs;

using VulcanVOGUIClasses;

using VulcanVOWin32APILibrary;


using CsProjectLibrary;

using soltaDex;



[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
public class AbstractViewWindow : SplitWindowWithIfcPane
{
    /// <summary>
    /// The tree pane. IfcSync, Dispatch and both Switch overrides use it without checking it first.
    /// </summary>
    protected  AbstractLevelItemTreeWindow oTreeLevelWindow;
    protected  AbstractDBRecordListWindow oItemListWindow;
    /// <summary>
    /// Holds #TREE or #LIST once the matching GotFocus handler has run. Before that it matches
    /// neither, so Dispatch moves no focus and IfcSync goes to the list.
    /// </summary>
    protected  __Symbol sWindowInFocus;
    /// <summary>
    /// Keeps the search as one tree node named #SEARCH. If that node is already selected, only its
    /// caption and attributes are refreshed. Otherwise any earlier #SEARCH node is deleted and a
    /// new one is added under #ROOT, then selected and scrolled into view, so repeated searches
    /// replace the node rather than add more.
    /// </summary>
    public override void _AddSearchLevel(TreeWindow oTreeWindow,string  cSearch )
        {
            if (!VulcanRTFuncs.Functions.Empty(oTreeWindow)&&!VulcanRTFuncs.Functions.Empty(oTreeWindow.TreeView))
            {
                var oTreeViewItem=(TreeViewItem)oTreeWindow.TreeView.GetSelectedItem();
                if (!VulcanRTFuncs.Functions.Empty(oTreeViewItem)&&oTreeViewItem.NameSym==(__Usual)new __Symbol("SEARCH"))
                {
                    // Caption example: a cSearch of wall gives the LANG_SEARCH text followed by "
                    // - 'wall'". An empty cSearch leaves only the language text.
                    oTreeViewItem.TextValue=Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH")+(VulcanRTFuncs.Functions.Empty(cSearch)?(string)"":" - '"+cSearch+"'" );
                    oTreeWindow.TreeView.SetItemAttributes(oTreeViewItem);
                }
                else
                {
                    oTreeViewItem=new TreeViewItem();
                    oTreeViewItem.Bold=true;
                    oTreeViewItem.NameSym=new __Symbol("SEARCH");
                    // The node's value is a SearchLevelItem, whose Load and Save only return
                    // false. oProject is inherited from SplitWindowWithIfcPane.
                    oTreeViewItem.Value= new SearchLevelItem(0,"Search",oProject);
                    oTreeViewItem.TextValue=Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH")+(VulcanRTFuncs.Functions.Empty(cSearch)?(string)"":" - '"+cSearch+"'" );
                    oTreeViewItem.StateImageIndex=3;
                    // This branch runs when nothing is selected or the selection is another node,
                    // so an old #SEARCH node may still exist and is removed first.
                    oTreeWindow.TreeView.DeleteItem(new __Symbol("SEARCH"));
                    oTreeWindow.TreeView.AddItem(new __Symbol("ROOT"),oTreeViewItem);
                    oTreeWindow.TreeView.SelectItem(new __Symbol("SEARCH"));
                    oTreeWindow.TreeView.EnsureVisible(new __Symbol("SEARCH"));
                }
            }
        return;
    }
    /// <summary>
    /// Logs a debug message and does nothing else. A subclass must override it for advanced search
    /// results to have any effect.
    /// </summary>
    public override void _SearchAdvanced(SearchViewWindowResult oRes)
        {
            Library.Functions.DebugOutput("ERROR: Must be overwritten");
        return;
    }
    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual r__=__Usual._NIL;
        if (a!=null && a.Length>0)
        {
            var oME=a[0];
        }
        return r__;
    }
    /// <summary>
    /// For message 7, while the window is not being destroyed and the split view exists, gives
    /// focus to whichever child last reported focus and returns 1 without calling the base
    /// Dispatch. Every other event goes to the base class.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual Dispatch(params __Usual[] a)
    {
        __Usual r__=__Usual._NIL,m__=__Usual._NIL;
        if (a!=null && a.Length>0)
        {
            m__=a[0];
        }
        var oEvent=(Event)m__;
        if (oEvent.uMsg==7 && !this.lInDestroy && this.oSplitView!=null)
        {
            if (this.sWindowInFocus==new __Symbol("LIST"))
            {
                this.oItemListWindow.SetFocus();
            }
            else if (this.sWindowInFocus==new __Symbol("TREE"))
            {
                this.oTreeLevelWindow.SetFocus();
            }
            return 1;
        }
        r__=base.Dispatch(oEvent);
        return r__;
    }
    /// <summary>
    /// Because SwitchIfcDataView is virtual, the base Show can run this class's override, which
    /// uses both child windows. So they must exist before Show is called on a project whose EDM is
    /// set. Focus then goes to the tree if there is one.
    /// </summary>
    [ClipperCallingConvention(new string[] { "kState", "nPane" })]
    public override __Usual Show(params __Usual[] a)
    {
        __Usual r__=__Usual._NIL,kState__=__Usual._NIL,nPane__=__Usual._NIL;
        if (a!=null)
        {
            if (a.Length>0)
            {
                kState__=a[0];
            }
            if (a.Length>1)
            {
                nPane__=a[1];
            }
        }
        base.Show(kState__,nPane__);
            if (!VulcanRTFuncs.Functions.Empty(this.oTreeLevelWindow))
            {
                this.oTreeLevelWindow.SetFocus();
            }
        return r__;
    }
    /// <summary>
    /// Syncs only the tree when it last had focus, and the list in every other case, including
    /// before any focus was reported.
    /// </summary>
    public virtual void IfcSync(__Array aObjects)
        {
            if (this.sWindowInFocus==new __Symbol("TREE"))
            {
                this.oTreeLevelWindow.IfcSync();
            }
            else
            {
                this.oItemListWindow.IfcSync();
            }
        return;
    }
    public virtual void ListWindowGotFocus()
        {
            this.sWindowInFocus=new __Symbol("LIST");
        return;
    }
    /// <summary>
    /// The base flips lShowIfcDataView, or returns false when no EDM can be obtained, and this
    /// override then reads the new value. Turning the view off unchecks items 1210 and 1186 on both
    /// context menus, clears ShowIfcData and hides the IFC tree levels. Turning it on checks only
    /// 1210, because 1186 is set by SwitchIfcViewer.
    /// </summary>
    public override bool SwitchIfcDataView()
        {
            if (!base.SwitchIfcDataView())
            {
                return false;
            }
            if (this.lShowIfcDataView==false)
            {
                // When hiding, the base has already closed an open viewer through the
                // SwitchIfcViewer override. 1186 is unchecked here as well, so it ends unchecked
                // whether or not the viewer was open.
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oItemListWindow.ListView).ContextMenu,"UnCheckItem",new __Usual[]{1210});
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oItemListWindow.ListView).ContextMenu,"UnCheckItem",new __Usual[]{1186});
                this.oItemListWindow.ShowIfcData=false;
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oTreeLevelWindow.TreeView).ContextMenu,"UnCheckItem",new __Usual[]{1210});
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oTreeLevelWindow.TreeView).ContextMenu,"UnCheckItem",new __Usual[]{1186});
                this.oTreeLevelWindow.HideIFCLevels();
            }
            else
            {
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oItemListWindow.ListView).ContextMenu,"CheckItem",new __Usual[]{1210});
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oTreeLevelWindow.TreeView).ContextMenu,"CheckItem",new __Usual[]{1210});
                this.oItemListWindow.ShowIfcData=true;
                this.oTreeLevelWindow.ShowIFCLevels();
            }
        return true;
    }
    /// <summary>
    /// The shown base version always returns true. Afterwards this override either hands the new
    /// viewer to both children and checks item 1186, or clears their references and unchecks it.
    /// </summary>
    public override bool SwitchIfcViewer()
        {
            if (!base.SwitchIfcViewer())
            {
                return false;
            }
            if (this.lShowIFcViewer)
            {
                // oIfcViewer was created by the base call just before this line, so the children
                // receive the live viewer window.
                this.oItemListWindow.IfcViewer=this.oIfcViewer;
                this.oTreeLevelWindow.IfcViewer=this.oIfcViewer;
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oItemListWindow.ListView).ContextMenu,"CheckItem",new __Usual[]{1186});
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oTreeLevelWindow.TreeView).ContextMenu,"CheckItem",new __Usual[]{1186});
            }
            else
            {
                // The base has already ended the viewer and cleared its own field. Clearing the
                // children's references stops them using the ended window.
                this.oItemListWindow.IfcViewer=default(IfcViewerWindow);
                this.oTreeLevelWindow.IfcViewer=default(IfcViewerWindow);
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oItemListWindow.ListView).ContextMenu,"UnCheckItem",new __Usual[]{1186});
                VulcanRTFuncs.Functions.__InternalSend(((Control)this.oTreeLevelWindow.TreeView).ContextMenu,"UnCheckItem",new __Usual[]{1186});
            }
        return true;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void TreeWindowGotFocus(params __Usual[] a)
        {
            // Marks the tree as the pane to refocus in Dispatch and to sync in IfcSync.
            this.sWindowInFocus=new __Symbol("TREE");
        return;
    }
}
