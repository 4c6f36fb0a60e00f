/*
 * Shows level items as a tree and passes the user's choices on to the top window. Double-clicking
 * an item, or picking "show all data below this level", filters the top window on that item and
 * bolds its node. MenuInit rebuilds the context menu for each popup based on the selected item's
 * type and the user's rights. MenuCommand sends add-field and report-print choices to the top
 * window. AddLevelItemAndParents and RemoveLevelItemAndParents move items between a parent's
 * Children and ChildrenNotAdded lists and keep the tree view in step. The expanded or collapsed
 * state is toggled, saved to the registry and reapplied through DoExpandTree.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using GUICacheContainerLevel = renraVo.GUICacheContainerLevel;
using FunctionProgramTopWindow = galteNix2.FunctionProgramTopWindow;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class FPFieldTreeSelectorWin : Vo.ProjectLibrary.LevelItemTreeWindow 
{
	/// <summary>
	/// VO's Init(oTopWindow, oProject) as FunctionProgramTopWindow makes its tree pane: the top window it hands
	/// filters, adds, removals and prints on to; its tree view gets the context menu MenuInit fills.
	/// </summary>
	public FPFieldTreeSelectorWin(params Vulcan.__Usual[] args) : base(args)
	{
		// The `as` cast leaves oTopWindow null when the first argument is missing or of another
		// type, whereas the hard cast on the second argument throws if it is not a Project.
		oTopWindow = args.Length > 0 ? __Usual.ToObject(args[0]) as FunctionProgramTopWindow : null;
		oProject = args.Length > 1 ? (Project)__Usual.ToObject(args[1]) : null;
		// This must run after oProject is assigned, because the menu is built with it; with fewer
		// than two arguments it receives null.
		oTreeView.ContextMenu = new FPTreeContextMenu(oProject, 2);
	}

    /// <summary>
    /// This is the Win32 predefined handle for the current-user hive, used as the root key in
    /// SwhichExpandTree.
    /// </summary>
    private const uint HKEY_CURRENT_USER = 0x80000001;

    protected FunctionProgramTopWindow oTopWindow;
    /// <summary>
    /// DoExpandTree reads this to choose full expansion or a single level, and SwhichExpandTree
    /// flips it and saves it.
    /// </summary>
    protected bool lTreeExpanded;
    public virtual void _SetFilter(LevelItem oLI)
    {
        // Items that are not GUICacheContainerLevel, or an empty oTopWindow, are ignored silently,
        // so no filter or bolding changes.
        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLI), "GUICACHECONTAINERLEVEL"))
        {
            if (!Functions.Empty(__Usual.op_Implicit(oTopWindow)))
            {
                GUICacheContainerLevel oCLI = (GUICacheContainerLevel)(object)oLI;
                // Clearing every bold mark first leaves the filtered item as the only bold node.
                ClearAllBold(new __Usual[]{});
                SetStrIdBold(oCLI.StrId, true, false);

                oTopWindow.SetFilterFromLevelItem(oCLI);
            }
        }
        return ;
    }

    /// <summary>
    /// Returns true on every path shown; a root item with no parent is accepted without being added
    /// to the tree.
    /// </summary>
    public virtual bool AddLevelItemAndParents(GUICacheContainerLevel oCLI)
    {
        bool lOK = false;

        if (Functions.Empty(oCLI.Parent))
        {
            lOK = true;
        }
        else
        {
            GUICacheContainerLevel oPCL = (GUICacheContainerLevel)(object)oCLI.Parent;
            // AScan returns 0 when the parent is not among the grandparent's Children, so a
            // missing parent is added first and its node exists before the child's. Example:
            // adding C under P, where P is still not added under G, first moves P into G.Children
            // and adds P's node, then adds C.
            if (!Functions.Empty(oPCL.Parent) && Functions.AScan(new __Usual[]{(__Usual)oPCL.Parent.Children, __Usual.op_Implicit(oPCL)}) == 0)
            {
                AddLevelItemAndParents(oPCL);
            }
            // Removing before appending keeps the child from sitting in both lists.
            oPCL.RemoveChildNotAdded(oCLI);
            oPCL.AppendChild(oCLI);
            AddLevelItem(oCLI);
            lOK = true;
        }

        return lOK;
    }

    [ClipperCallingConvention(new []{"oEvent"})]
    public override __Usual MenuCommand(params __Usual[] arguments)
    {
        __Usual retval;
        __Usual oEvent = arguments != null && arguments.Length > 0 ? arguments[0] : __Usual._NIL;

        // Only items with ItemId above 2048 that carry a HyperLabel are checked here; every event
        // still reaches the base handler below.
        if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048 && !Functions.Empty(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")))
        {
            if (Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual)new __Symbol("ADDFIELD"))
            {
                Vo.Library.HyperLabelWithCargo oHL = (Vo.Library.HyperLabelWithCargo)(object)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));

                // The HyperLabel's Cargo is the level item whose group elements the top window
                // adds.
                oTopWindow.AddGroupElementsFromLevelItem((LevelItem)(object)__Usual.ToObject(oHL.Cargo));
            }
            else if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
            {
                // Any other labelled item whose Cargo is a JrxmlReportInfo prints that report.
                oTopWindow.PrintReport((JrxmlReportInfo)(object)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo")));
            }
        }

        retval = base.MenuCommand(new __Usual[]{oEvent});
        return retval;
    }

    [ClipperCallingConvention(new string[]{})]
    public virtual void RemoveSelectedElement(params __Usual[] arguments)
    {
        // Called from OnKey on Delete; its name matches the REMOVESELECTEDELEMENT symbol of the
        // Delete menu entry.
        oTopWindow.RemoveSelectedElement();

    }

    [ClipperCallingConvention(new []{"oME"})]
    public override __Usual MenuInit(params __Usual[] arguments)
    {
        __Usual retval;
        __Usual oPopUpMenu = arguments != null && arguments.Length > 0 ? arguments[0] : __Usual._NIL;

        LevelItem oSelectedItem;
        GUICacheContainerLevel oCLI;
        GUICacheContainerLevel oAddCLI = null;
        bool lAddDynamicField = false;
        bool lSeparator = false;

        // Only an FPTreeContextMenu is rebuilt; other popups get base handling only.
        if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oPopUpMenu), "Menu"), "FPTREECONTEXTMENU"))
        {
            FPTreeContextMenu oPopMenu = (FPTreeContextMenu)(object)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oPopUpMenu), "Menu"));

            // The menu is cleared each time so entries from an earlier popup do not pile up.
            oPopMenu.ClearMenu();

            oSelectedItem = GetSelectedLevelItem();

            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oSelectedItem), "GUICACHECONTAINERLEVEL"))
            {
                oCLI = (GUICacheContainerLevel)(object)oSelectedItem;
                
                // A user whose RoomRights value is above 2 never gets the add-dynamic-field
                // submenu.
                if (!((int)oProject.User.RoomRights > 2))
                {
                    if (Functions.ALen(oCLI.ChildrenNotAdded) != 0)
                    {
                        //Selected with predefined possible children
                        lAddDynamicField = true;
                        oAddCLI = oCLI;
                    }
                    else if (Functions.Empty((__Usual)oCLI.Children) && !Functions.Empty(oCLI.Parent))
                    {
                        oAddCLI = (GUICacheContainerLevel)(object)oCLI.Parent;

                        if (Functions.ALen(oAddCLI.ChildrenNotAdded) != 0)
                        {
                            //Parent with predefined possible children
                            lAddDynamicField = true;
                        }
                    }
                }
                
                if (lAddDynamicField)
                {
                    FPAddItemDynMenu oMenu = new FPAddItemDynMenu(oProject, 2);

                    // The submenu needs its target item before it is appended.
                    oMenu.BuildAddMenuForItem = oAddCLI;
                    oPopMenu.AppendItem(oMenu, 2, Language.GetLang("LANG_ADD_DYNAMIC_FIELD"));
                    // The submenu is enabled by the same localized caption used when appending it.
                    oPopMenu.EnableSubMenu(Language.GetLang("LANG_ADD_DYNAMIC_FIELD"),true);
                    lSeparator = true;
                }
            }
            
            // Group-element items also get item 1225 and the note and picture show/hide toggles.
            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oSelectedItem), "GROUPELEMENTCACHECONTAINERLEVEL"))
            {
                oPopMenu.AppendItem(1225);
                ((Vulcan.VO.Menu)oPopMenu).EnableItem(1225);
                oPopMenu.Add(Language.GetLang("LANG_SHOW_OR_HIDE") + " " + Functions.Lower(Language.GetLang("LANG_NOTE")), new __Symbol("SWITCHSHOWNOTE"),3, true, 2);
                oPopMenu.Add(Language.GetLang("LANG_SHOW_OR_HIDE") + " " + Functions.Lower(Language.GetLang("LANG_PICTURES")), new __Symbol("SWITCHSHOWPICTURE"),3, true, 2);
                lSeparator = true;
            }

            // The separator is added only when entries were placed above, so the menu never starts
            // with one.
            if (lSeparator)
            {
                oPopMenu.AppendItem(-1);
            }

            oPopMenu.Add(Language.GetLang("LANG_DELETE"), new __Symbol("REMOVESELECTEDELEMENT"),2, true, 2);
            oPopMenu.AppendItem(1224);
            ((Vulcan.VO.Menu)oPopMenu).EnableItem(1224);
            
            oPopMenu.AppendItem(-1);
            // The default entry matches the double-click action. The checked cast throws if Add
            // returns a negative value.
            oPopMenu.SetDefault(checked((uint)oPopMenu.Add(Language.GetLang("LANG_SHOW_ALL_DATA_BELOW_THIS_LEVEL"), new __Symbol("SETFILTERONCURRENTLEVELITEM"),3, true, 2)));
            oPopMenu.Add(Language.GetLang("LANG_SHOW_ALL_DATA"), new __Symbol("CLEARFILTER"),3, true, 2);
            
            // The view-options submenu holds the pane position choices and the expand toggle
            // handled by SwhichExpandTree.
            Vo.ProjectLibrary._Menu oPopUpMenu2 = new Vo.ProjectLibrary._Menu(__Usual.op_Implicit(oProject), 2);
            oPopUpMenu2.Add(Language.GetLang("LANG_SHOW_TREE_PANE_LEFT"), new __Symbol("SHOWLEFT"),3, true, 2);
            oPopUpMenu2.Add(Language.GetLang("LANG_SHOW_TREE_PANE_ABOVE"), new __Symbol("SHOWABOVE"),3, true, 2);
            oPopUpMenu2.Add(Language.GetLang("LANG_SHOW_EXPANDED_TREE"), new __Symbol("SWITCHEXPANDTREE"),3, true, 2);
            
            oPopMenu.AppendItem(oPopUpMenu2,3,Language.GetLang("LANG_VIEW_OPTIONS"));
            oPopMenu.EnableSubMenu(Language.GetLang("LANG_VIEW_OPTIONS"),true);
        }

        retval = base.MenuInit(new __Usual[]{oPopUpMenu});
        return retval;
    }

    [ClipperCallingConvention(new string[]{})]
    public virtual void ClearFilter(params __Usual[] arguments)
    {
        // Filtering on the root item shows all data and bolds the root; this has no effect unless
        // the root is a GUICacheContainerLevel.
        _SetFilter(oTopLevelItem);

    }

    [ClipperCallingConvention(new string[]{})]
    public virtual bool DoExpandTree(params __Usual[] arguments)
    {
        bool retval;

        // Without a root item there is nothing to expand, so it logs and returns false.
        if (Functions.Empty(__Usual.op_Implicit(oTopLevelItem)))
        {
            Library.Functions.DebugOutput(new __Usual[]{"ERROR - unable to expand item. TopLevelItem not assigned"});
            retval = false;
        }
        else
        {
            TreeViewItem oTCS;
            __Symbol symTopID = Functions.String2Symbol(oTopLevelItem.StrId);

            //Expand/Collapse will loose all HL - therefor we save selected item and assign at end
            oTCS = GetSelectedItem();

            if (lTreeExpanded)
            {
                // In expanded mode the whole subtree under the root is opened.
                oTreeView.Expand(new __Usual[]{symTopID,true,false});
            }
            else
            {
                // In collapsed mode everything is collapsed first, then the root is reopened so
                // its first level stays visible.
                oTreeView.Collapse(new __Usual[]{symTopID,false,true,false});
                oTreeView.Expand(new __Usual[]{symTopID,false,false});
            }

            // The saved selection is restored and scrolled into view; with none, the root is
            // scrolled into view.
            if (!Functions.Empty(oTCS))
            {
                oTreeView.SelectItem(new __Usual[]{oTCS});
                oTreeView.EnsureVisible(new __Usual[]{oTCS});

            }
            else
            {
                oTreeView.EnsureVisible(new __Usual[]{symTopID});
            }

            retval = true;
        }
        return retval;
    }

    public virtual GUICacheContainerLevel GetLevelItemFromWindowCache(Domain.DynGui.DynDataCache oWC)
    {
        GUICacheContainerLevel retval;
        TreeViewItem oItem;

        if (Functions.Empty(__Usual.op_Implicit(oWC)))
        {
            retval = null;
        }
        else
        {
            // Tree items are looked up by a symbol made from the cache's No. The result is null if
            // the cache is empty, no node exists, or the node's Value is not a
            // GUICacheContainerLevel.
            oItem = (TreeViewItem)(object)__Usual.ToObject(oTreeView.GetItemAttributes(new __Usual[]{Functions.String2Symbol(oWC.No)}));
            if (!Functions.Empty(oItem) && Functions.IsInstanceOfUsual(oItem.Value, "GUICACHECONTAINERLEVEL"))
            {
                retval = (GUICacheContainerLevel)(object)__Usual.ToObject(oItem.Value);
            }
            else
            {
                retval = null;
            }
        }

        return retval;
    }

    [ClipperCallingConvention(new []{"oCon","wKeyCode"})]
    public override __Usual OnKey(params __Usual[] arguments)
    {
        __Usual retval;
        __Usual oCon = arguments != null && arguments.Length > 0 ? arguments[0] : __Usual._NIL;
        __Usual wKeyCode = arguments != null && arguments.Length > 1 ? arguments[1] : __Usual._NIL;
        
        // Key code 46 is the Windows Delete key; the key still goes on to the base handler.
        if (wKeyCode == (__Usual)46u)
        {
            RemoveSelectedElement(new __Usual[]{});
        }

        retval = base.OnKey(new __Usual[]{oCon, wKeyCode});
        return retval;
    }

    [ClipperCallingConvention(new []{"oControl","lNext"})]
    public override __Usual OnTabKey(params __Usual[] arguments)
    {
        __Usual retval;
        __Usual oControl = arguments != null && arguments.Length > 0 ? arguments[0] : __Usual._NIL;
        __Usual lNext = arguments != null && arguments.Length > 1 ? arguments[1] : __Usual._NIL;

        // Tab handling is passed wholly to the top window and base OnTabKey is never called.
        oTopWindow.OnTabKey(new __Usual[]{oControl, lNext});
        retval = __Usual._NIL;
        return retval;
    }

    public virtual void ReBuildTree(LevelItem oTopLevel)
    {

        ClearTreeView();
        // oTopLevelItem must be set before DoExpandTree, which fails and logs when it is empty.
        oTopLevelItem = oTopLevel;
        AddTopItemWithChilds(oTopLevelItem);

        DoExpandTree();
    }

    /// <summary>
    /// This mirrors AddLevelItemAndParents: the child goes back to the parent's ChildrenNotAdded
    /// and its node is deleted.
    /// </summary>
    public virtual bool RemoveLevelItemAndParents(GUICacheContainerLevel oCLI)
    {
        bool lOK = false;

        if (Functions.Empty(oCLI.Parent))
        {
            lOK = true;
        }
        else
        {
            GUICacheContainerLevel oPCL = (GUICacheContainerLevel)(object)oCLI.Parent;
            oPCL.RemoveChild(oCLI);
            oPCL.AppendChildNotAdded(oCLI);

            _DeleteLevelItem((TreeViewItem)(object)__Usual.ToObject(oTreeView.GetItemAttributes(new __Usual[]{Functions.String2Symbol(oCLI.StrId)})));
            // A parent left with no children is removed too, climbing upward. Example: removing
            // the last child C of P under G removes C, then P, then G if G is now empty and has a
            // parent; the root only returns true.
            if (Functions.ALen(oPCL.Children) == 0)
            {
                RemoveLevelItemAndParents(oPCL);
            }

            lOK = true;
        }

        return lOK;
    }

    public virtual bool TreeIsExpanded
    {
        get
        {
            return lTreeExpanded;
        }
    }

    [ClipperCallingConvention(new string[]{})]
    public virtual void SetFilterOnCurrentLevelItem(params __Usual[] arguments)
    {
        // Acts on the current selection; non-container items are ignored by _SetFilter.
        _SetFilter(GetSelectedLevelItem());

    }

    [ClipperCallingConvention(new string[]{})]
    public virtual unsafe bool SwhichExpandTree(params __Usual[] arguments)
    {
        bool retval;
        string cRegStr = "";

        lTreeExpanded = !lTreeExpanded;
        // The new state is written as 1 or 0 under "Windows\" plus the class name, value
        // ShowTreeExpanded. This happens before the tree is re-expanded with the flipped flag.
        Vo.Library.FabRegistry oFR = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
        
        // Write current tree state to registry 
        cRegStr = "Windows\\" + Functions.Symbol2String((__Symbol)Functions.ClassName(this));
        
        oFR.WriteInt(cRegStr, "ShowTreeExpanded", !lTreeExpanded ? 0 : 1);

        retval = DoExpandTree();
        return retval;
    }

    [ClipperCallingConvention(new []{"oTVME"})]
    public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] arguments)
    {
        __Usual retval;
        __Usual oTVME = arguments != null && arguments.Length > 0 ? arguments[0] : __Usual._NIL;
        
        // The filter is set from the double-clicked selection before base handling runs.
        SetFilterOnCurrentLevelItem();

        retval = base.TreeViewMouseButtonDoubleClick(new __Usual[]{oTVME});
        return retval;
    }

}
