/*
 * Tree pane that shows a hierarchy of GUICacheContainerLevel items and forwards user actions to
 * the owning FunctionProgramTopWindow. Selecting, double-clicking or choosing a level sets the top
 * window's filter and bolds that level. AddLevelItemAndParents and RemoveLevelItemAndParents move
 * items between a parent's Children and ChildrenNotAdded and keep the visible tree in step.
 * MenuInit rebuilds the context menu on each opening. Its "add dynamic field" submenu comes from
 * FPAddItemDynMenu, and MenuCommand routes the ADDFIELD picks back to the top window. The expanded
 * or collapsed state is toggled and stored in the registry.
 */
using System;
using Torvoza.Galtenix.Classes;
using Languages;
using Vulcan;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Vulcan.Internal;
using Vo.Library;
using VulcanRT.LanguageSupport;
using Labels = Vulcan.Internal.SymbolOrdinalValues;

public class FPFieldTreeSelectorWin : Vo.ProjectLibrary.LevelItemTreeWindow
{
    /// <summary>
    /// Most actions here call into this window without checking it; _SetFilter is the only member
    /// that checks it first.
    /// </summary>
    protected FunctionProgramTopWindow oTopWindow = default(FunctionProgramTopWindow);
    protected bool lTreeExpanded = false;
    public override void _SetFilter(LevelItem oLI)
    {
        // Only container levels can filter, and only once a top window is attached; otherwise the
        // call does nothing.
        if (Functions.IsInstanceOf(oLI,"GUICACHECONTAINERLEVEL") && (Functions.Empty((__Usual)oTopWindow) ? 0 : 1) != 0)
        {
            GUICacheContainerLevel oCLI = (GUICacheContainerLevel)(oLI);
            ClearAllBold();
            SetStrIdBold(oCLI.StrId,true,false);
            oTopWindow.SetFilterFromLevelItem(oCLI);
        }
    }
    public override bool AddLevelItemAndParents(GUICacheContainerLevel oCLI)
    {
        // A root has no parent list to move between, so there is nothing to add.
        if (Functions.Empty((__Usual)oCLI.Parent))
        {
            return true;
        }
        GUICacheContainerLevel oParent = (GUICacheContainerLevel)(oCLI.Parent);
        // If the parent is not yet among its own parent's Children, the chain above is added
        // first, recursively. This keeps parents in the tree before their children.
        if ((Functions.Empty((__Usual)oParent.Parent) ? 0 : 1) != 0 && Functions.AScan(oParent.Parent.Children,(__Usual)oParent) == 0)
        {
            AddLevelItemAndParents(oParent);
        }
        // The item moves from the parent's pending list into its Children before the tree node is
        // created.
        oParent.RemoveChildNotAdded(oCLI);
        oParent.AppendChild(oCLI);
        AddLevelItem(oCLI);
        return true;
    }
    public override __Usual MenuCommand(params __Usual[] __Usual_Args)
    {
        __Usual oEvent = __Usual_Args != null && __Usual_Args.Length > 0 ? __Usual_Args[0] : __Usual._NIL;
        // Only item ids above 2048 that carry a hyperlabel are checked, and the base handler still
        // runs afterwards in every case.
        if (Functions.IVarGet(__Usual.ToObject(oEvent),"ItemId") > 2048 && !Functions.Empty(Functions.IVarGet(__Usual.ToObject(oEvent),"HyperLabel")))
        {
            if (Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent),"HyperLabel")),"NameSym") == new __Symbol("ADDFIELD"))
            {
                HyperLabelWithCargo oHL = (HyperLabelWithCargo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent),"HyperLabel"));
                // The Cargo set by FPAddItemDynMenu is the level whose group elements are added.
                oTopWindow.AddGroupElementsFromLevelItem((LevelItem)__Usual.ToObject(oHL.Cargo));
            }
            else if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent),"HyperLabel")),"Cargo"),"JRXMLREPORTINFO"))
            {
                oTopWindow.PrintReport((JrxmlReportInfo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent),"HyperLabel")),"Cargo")));
            }
        }
        return base.MenuCommand(oEvent);
    }
    public override void RemoveSelectedElement(params __Usual[] _p_Args)
    {
        oTopWindow.RemoveSelectedElement();
    }
    public override __Usual MenuInit(params __Usual[] __Usual_Args)
    {
        __Usual oME = __Usual_Args != null && __Usual_Args.Length > 0 ? __Usual_Args[0] : __Usual._NIL;
        if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oME),"Menu"),"FPTREECONTEXTMENU"))
        {
            FPTreeContextMenu oMenu = (FPTreeContextMenu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME),"Menu"));
            oMenu.ClearMenu();
            LevelItem oLI = GetSelectedLevelItem();
            // Set when the add-field submenu is shown; it later decides whether a separator
            // follows the item-specific section.
            bool lAltMenu = false;
            if (Functions.IsInstanceOf(oLI,"GUICACHECONTAINERLEVEL"))
            {
                GUICacheContainerLevel oCLI = (GUICacheContainerLevel)(oLI);
                GUICacheContainerLevel oParentCLI = default(GUICacheContainerLevel);
                // The add-field submenu is offered only when RoomRights is 2 or lower.
                if (((int)(oProject.User.RoomRights)) <= 2)
                {
                    // A level with pending children offers its own missing children.
                    if (Functions.ALen(oCLI.ChildrenNotAdded) != 0)
                    {
                        lAltMenu = true;
                        oParentCLI = oCLI;
                    }
                    else if (Functions.Empty((__Usual)oCLI.Children) && !Functions.Empty((__Usual)oCLI.Parent))
                    {
                        oParentCLI = (GUICacheContainerLevel)(oCLI.Parent);
                        if (Functions.ALen(oParentCLI.ChildrenNotAdded) != 0)
                        {
                            lAltMenu = true;
                        }
                    }
                }
                if (lAltMenu)
                {
                    // This submenu is built without a register menu, so its ADDFIELD items are not
                    // registered through FPAddItemDynMenu.
                    FPAddItemDynMenu oMenu2 = new FPAddItemDynMenu((__Usual)oProject,2);
                    oMenu2.BuildAddMenuForItem = oParentCLI;
                    oMenu.AppendItem((__Usual)oMenu2,2,Language.GetLang("LANG_ADD_DYNAMIC_FIELD"));
                    oMenu.EnableSubMenu(Language.GetLang("LANG_ADD_DYNAMIC_FIELD"),true);
                    lAltMenu = true;
                }
            }
            if (Functions.IsInstanceOf(oLI,"GROUPELEMENTCACHECONTAINERLEVEL"))
            {
                oMenu.AppendItem(1225);
                oMenu.EnableItem(1225);
                oMenu.Add(Language.GetLang("LANG_SHOW_OR_HIDE") + " " + Functions.Lower(Language.GetLang("LANG_NOTE")),new __Symbol("SWITCHSHOWNOTE"),3,true,2);
                oMenu.Add(Language.GetLang("LANG_SHOW_OR_HIDE") + " " + Functions.Lower(Language.GetLang("LANG_PICTURES")),new __Symbol("SWITCHSHOWPICTURE"),3,true,2);
                lAltMenu = true;
            }
            // The separator is appended only when one of the sections above added items, which
            // avoids a leading separator.
            if (lAltMenu)
            {
                oMenu.AppendItem(-1);
            }
            oMenu.Add(Language.GetLang("LANG_DELETE"),new __Symbol("REMOVESELECTEDELEMENT"),2,true,2);
            oMenu.AppendItem(1224);
            oMenu.EnableItem(1224);
            oMenu.AppendItem(-1);
            // The default entry, filtering on the selected level, is the same action a
            // double-click performs.
            oMenu.SetDefault((uint)oMenu.Add(Language.GetLang("LANG_SHOW_ALL_DATA_BELOW_THIS_LEVEL"),new __Symbol("SETFILTERONCURRENTLEVELITEM"),3,true,2));
            oMenu.Add(Language.GetLang("LANG_SHOW_ALL_DATA"),new __Symbol("CLEARFILTER"),3,true,2);
            _Menu oViewMenu = new _Menu((__Usual)oProject,2);
            oViewMenu.Add(Language.GetLang("LANG_SHOW_TREE_PANE_LEFT"),new __Symbol("SHOWLEFT"),3,true,2);
            oViewMenu.Add(Language.GetLang("LANG_SHOW_TREE_PANE_ABOVE"),new __Symbol("SHOWABOVE"),3,true,2);
            oViewMenu.Add(Language.GetLang("LANG_SHOW_EXPANDED_TREE"),new __Symbol("SWITCHEXPANDTREE"),3,true,2);
            oMenu.AppendItem((__Usual)oViewMenu,3,Language.GetLang("LANG_VIEW_OPTIONS"));
            oMenu.EnableSubMenu(Language.GetLang("LANG_VIEW_OPTIONS"),true);
        }
        return base.MenuInit(oME);
    }
    public override void ClearFilter(params __Usual[] _p_Args)
    {
        // Filtering on the top level puts every level below it back in scope.
        _SetFilter(oTopLevelItem);
    }
    public override bool DoExpandTree(params __Usual[] _p_Args)
    {
        if (Functions.Empty((__Usual)oTopLevelItem))
        {
            Library.Functions.DebugOutput("ERROR - unable to expand item. TopLevelItem not assigned");
            return false;
        }
        Vulcan.VO.TreeViewItem oTVI = default(Vulcan.VO.TreeViewItem);
        // The top item's StrId, as a symbol, is the key used for tree view calls.
        __Symbol strId = Functions.String2Symbol(oTopLevelItem.StrId);
        oTVI = GetSelectedItem();
        // The expanded mode calls Expand with true as its second argument. The other mode
        // collapses first, so that an earlier full expansion is reset, and then expands with
        // false.
        if (lTreeExpanded)
        {
            oTreeView.Expand(strId,true,false);
        }
        else
        {
            oTreeView.Collapse(strId,false,true,false);
            oTreeView.Expand(strId,false,false);
        }
        // The prior selection is restored and scrolled into view; if there was none, the top item
        // is scrolled into view.
        if ((Functions.Empty((__Usual)oTVI) ? 0 : 1) != 0)
        {
            oTreeView.SelectItem((__Usual)oTVI);
            oTreeView.EnsureVisible((__Usual)oTVI);
        }
        else
        {
            oTreeView.EnsureVisible(strId);
        }
        return true;
    }
    public override GUICacheContainerLevel GetLevelItemFromWindowCache(Domain.DynGui.DynDataCache oWC)
    {
        if (Functions.Empty((__Usual)oWC))
        {
            return null;
        }
        // Tree items are keyed by the cache's No converted to a symbol; null is returned when no
        // item exists or its value is not a container level.
        Vulcan.VO.TreeViewItem oTVI = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(Functions.String2Symbol(oWC.No)));
        if ((Functions.Empty((__Usual)oTVI) ? 0 : 1) != 0 && Functions.IsInstanceOfUsual(oTVI.Value,"GUICACHECONTAINERLEVEL"))
        {
            return (GUICacheContainerLevel)__Usual.ToObject(oTVI.Value);
        }
        return null;
    }
    public override __Usual OnKey(params __Usual[] __Usual_Args)
    {
        __Usual oCon = __Usual_Args != null && __Usual_Args.Length > 0 ? __Usual_Args[0] : __Usual._NIL;
        __Usual wKeyCode = __Usual_Args != null && __Usual_Args.Length > 1 ? __Usual_Args[1] : __Usual._NIL;
        // Key code 46 deletes the selection before the key is passed on to the base handler.
        if (Convert.ToBoolean((Convert.ToBoolean(wKeyCode == 46u ? -1 : 0))))
        {
            RemoveSelectedElement();
        }
        return base.OnKey(oCon,wKeyCode);
    }
    public override __Usual OnTabKey(params __Usual[] __Usual_Args)
    {
        __Usual oControl = __Usual_Args != null && __Usual_Args.Length > 0 ? __Usual_Args[0] : __Usual._NIL;
        __Usual lNext = __Usual_Args != null && __Usual_Args.Length > 1 ? __Usual_Args[1] : __Usual._NIL;
        // Tab handling is left to the top window, and NIL is returned without calling the base
        // handler.
        oTopWindow.OnTabKey(oControl,lNext);
        return __Usual._NIL;
    }
    public override void ReBuildTree(LevelItem oTopLevel)
    {
        // The order matters: the old nodes are cleared, the new top is stored, and only then is
        // the tree refilled and expanded.
        ClearTreeView();
        oTopLevelItem = oTopLevel;
        AddTopItemWithChilds(oTopLevelItem);
        DoExpandTree();
    }
    public override bool RemoveLevelItemAndParents(GUICacheContainerLevel oCLI)
    {
        if (Functions.Empty((__Usual)oCLI.Parent))
        {
            return true;
        }
        GUICacheContainerLevel oParent = (GUICacheContainerLevel)(oCLI.Parent);
        // This reverses AddLevelItemAndParents: the item goes back to the pending list and its
        // tree node is deleted.
        oParent.RemoveChild(oCLI);
        oParent.AppendChildNotAdded(oCLI);
        _DeleteLevelItem((Vulcan.VO.TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(Functions.String2Symbol(oCLI.StrId))));
        // A parent left with no shown children is removed too, and so on up the chain; a parent
        // with no Parent stops the recursion.
        if (Functions.ALen(oParent.Children) == 0)
        {
            RemoveLevelItemAndParents(oParent);
        }
        return true;
    }
    public override bool TreeIsExpanded { get { return lTreeExpanded; } }
    public override void SetFilterOnCurrentLevelItem(params __Usual[] _p_Args)
    {
        _SetFilter(GetSelectedLevelItem());
    }
    public override unsafe bool SwhichExpandTree(params __Usual[] _p_Args)
    {
        bool res = false;
        string cKey = "";
        // The flag flips before it is saved, so the registry holds the new state, written as 1
        // when expanded and 0 when not.
        lTreeExpanded = !(lTreeExpanded);
        Vo.Library.FabRegistry oReg = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\",(void*)0x80000001u);
        // The value is stored per window class, under a key made from the class name.
        cKey = "Windows\\" + Functions.Symbol2String((__Symbol)Functions.ClassName(this));
        oReg.WriteInt(cKey,"ShowTreeExpanded",!(lTreeExpanded)?0:(int)(1));
        res = DoExpandTree();
        return res;
    }
    public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] __Usual_Args)
    {
        __Usual oTVME = __Usual_Args != null && __Usual_Args.Length > 0 ? __Usual_Args[0] : __Usual._NIL;
        // A double-click filters on the selected level before the base handling runs.
        SetFilterOnCurrentLevelItem();
        return base.TreeViewMouseButtonDoubleClick(oTVME);
    }
}
