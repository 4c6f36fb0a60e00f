/*
 * Shows a project's level items as a tree in a window, fills the tree from database queries run
 * through item factories, and keeps the tree nodes and the level item objects in step.
 * BuildTreeView adds the top item and then runs each factory in aBuildFactories. _BuildLevelItems
 * links the query rows to their parents and places them through _AddLevelItem, which records every
 * placed item in aAddedLevelItems; later parent lookups use that list. Delete, rename and add
 * change the level item first (Remove, Save, CreateChild) and touch the tree only when that step
 * succeeds. Owners hear about selection changes and updates through reflection or late-bound
 * calls. Keyboard editing works only after StartTreeEditMode has been called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Tree window whose nodes carry LevelItem objects in their Value; each node's NameSym is the
/// symbol of the item's StrId, so items are found in the tree by StrId.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class LevelItemTreeWindow : TreeWindow
{
    /// <summary>
    /// Project whose connection, debug flag and number are used to run the factory queries and
    /// create child items.
    /// </summary>
    protected Project oProject;
    /// <summary>
    /// Factories run in array order by BuildTreeView, one query each.
    /// </summary>
    protected __Array aBuildFactories;
    /// <summary>
    /// Root item of the tree; edit, rename and delete refuse to act on the node that holds it.
    /// </summary>
    protected LevelItem oTopLevelItem;
    /// <summary>
    /// Every item placed in the tree, in insertion order; ScanAddedParent searches it to find
    /// parents, and its positions are 1-based as returned by that method.
    /// </summary>
    private __Array aAddedLevelItems = new __Array();
    /// <summary>
    /// Items already built by a factory but not yet placed in the tree, waiting for their parent
    /// node to exist; entries still waiting after the retry passes stay here for the next build.
    /// </summary>
    private __Array aRestLevelItems = new __Array();
    /// <summary>
    /// Set by StartTreeEditMode; gates the F2/Insert/Delete keys and label editing.
    /// </summary>
    protected bool lUseEditMode;
    /// <summary>
    /// True only while EditInline starts a label edit, so edits the user begins any other way are
    /// refused in TreeViewItemEdit.
    /// </summary>
    protected bool lEdit;
    /// <summary>
    /// Counter for StrIds given to items that arrive with an empty StrId; ClearTreeView does not
    /// reset it, so generated ids keep growing.
    /// </summary>
    protected int nItemId;
    /// <summary>
    /// Inserts one item as a node under the symbol PreAdd returns and records it in
    /// aAddedLevelItems; returns false without changing anything when the tree or item is empty or
    /// the tree refuses the insert.
    /// </summary>
    public override bool _AddLevelItem(LevelItem oLevelItem)
    {
        if (VulcanRTFuncs.Functions.Empty(this.oTreeView) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
        {
            Library.Functions.DebugOutput("Unable to add item. Empty treeview or levelitem");
            return false;
        }
        // An item without an id gets the next counter value as text (counter 4 gives id "5"),
        // because the node symbol is built from the StrId.
        if (oLevelItem.StrId == "")
        {
            oLevelItem.StrId = VulcanRTFuncs.Functions.AsString((__Usual)(nItemId += 1));
        }
        TreeViewItem oTVI = new TreeViewItem();
        oTVI.NameSym = VulcanRTFuncs.Functions.String2Symbol(oLevelItem.StrId);
        oTVI.Value = __Usual.op_Implicit(oLevelItem);
        oTVI.TextValue = oLevelItem.Label;
        oTVI.ImageIndex = oLevelItem.TreeImageIndex;
        oTVI.SelectedImageIndex = oLevelItem.TreeSelectedImageIndex;
        oTVI.OverlayImageIndex = oLevelItem.StateImageIndex;
        // PreAdd picks the parent node symbol (by default the item's ParentStrId); if no node has
        // that symbol the insert fails and the item is not recorded.
        if (!this.oTreeView.AddItem(PreAdd(oTVI, oLevelItem), oTVI))
        {
            Library.Functions.DebugOutput("ERROR", "Unable TO add item TO treeview" + oLevelItem.Label + " (sym: " + oLevelItem.StrId + ", TO: " + oLevelItem.ParentStrId + " OBJECT: " + VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(oLevelItem)) + ")");
            return false;
        }
        // Recorded only after a successful insert, so ScanAddedParent finds only parents that
        // really have a node.
        VulcanRTFuncs.Functions.AAdd(this.aAddedLevelItems, __Usual.op_Implicit(oLevelItem));
        PostAdd(oTVI);
        return true;
    }
    /// <summary>
    /// Puts the top item under the fixed ROOT symbol in bold and records it; the insert result is
    /// not checked.
    /// </summary>
    public override void _AddTopItem(LevelItem oTopLevelItem)
    {
        TreeViewItem oTVI = new TreeViewItem();
        oTVI.NameSym = VulcanRTFuncs.Functions.String2Symbol(oTopLevelItem.StrId);
        oTVI.Value = __Usual.op_Implicit(oTopLevelItem);
        oTVI.TextValue = oTopLevelItem.Label;
        oTVI.ImageIndex = oTopLevelItem.TreeImageIndex;
        oTVI.SelectedImageIndex = oTopLevelItem.TreeSelectedImageIndex;
        oTVI.OverlayImageIndex = oTopLevelItem.StateImageIndex;
        oTVI.Bold = true;
        this.oTreeView.AddItem(new __Symbol("ROOT"), oTVI);
        VulcanRTFuncs.Functions.AAdd(this.aAddedLevelItems, __Usual.op_Implicit(oTopLevelItem));
    }

    /// <summary>
    /// Adds one item, links it into its parent's children when no Parent is set yet, then opens the
    /// parent node and selects the new node.
    /// </summary>
    public override void AddLevelItem(LevelItem oLevelItem)
    {
        string cParentStrId = "";
        if (this._AddLevelItem(oLevelItem))
        {
            cParentStrId = oLevelItem.ParentStrId;
            // The parent object is found through the parent's tree node: its symbol comes from
            // ParentStrId, and the node's Value holds the LevelItem.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem.Parent)))
            {
                TreeViewItem oParentTVI = (TreeViewItem)this.oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(cParentStrId));
                if (VulcanRTFuncs.Functions.Empty(oParentTVI))
                {
                    // The new node stays in the tree even when its parent node cannot be found;
                    // only the model link is skipped.
                    Library.Functions.ErrorMsgBox("Error", "ERROR: Unable to find parent in tree - possible inconsistence in tree", this);
                }
                else
                {
                    LevelItem oLI = (LevelItem)__Usual.ToObject(oParentTVI.Value);
                    oLI.AppendChild(oLevelItem);
                }
            }
            this.oTreeView.Expand(VulcanRTFuncs.Functions.String2Symbol(cParentStrId));
            this.oTreeView.EnsureVisible(VulcanRTFuncs.Functions.String2Symbol(oLevelItem.StrId));
            this.oTreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(oLevelItem.StrId));
        }
    }
    /// <summary>
    /// Returns the 1-based position in aAddedLevelItems of the first placed item whose StrId equals
    /// this item's ParentStrId, or 0 when no placed item matches; callers subtract 1 before reading
    /// the element.
    /// </summary>
    private uint ScanAddedParent(LevelItem oLevelItem)
    {
        uint n;
        LevelItem oAdded;
        for (n = 1; n <= VulcanRTFuncs.Functions.ALen(this.aAddedLevelItems); n = checked(n + 1))
        {
            oAdded = (LevelItem)__Usual.ToObject(this.aAddedLevelItems.__GetElement((int)n - 1));
            if (oAdded != null && oAdded.StrId == oLevelItem.ParentStrId)
            {
                return n;
            }
        }
        return 0;
    }
    /// <summary>
    /// Runs one factory's query, builds a LevelItem per row, links each to its parent object, and
    /// then places the items in the tree over up to ten passes so a child is inserted only after
    /// its parent node exists. Returns false only when the query fails.
    /// </summary>
    public override bool _BuildLevelItems(LevelItemFactory oFactory)
    {
        LevelItem oParent = default;
        LevelItem oLevelItem;
        UInt32 nAdded = 0;
        UInt32 n = 0;
        UInt32 nLen;
        UInt32 item;
        __Array by;
        SQLQuery oSQL;
        // Shallow copy, so adding the project number below does not change the factory's own
        // ExtraParams.
        __Array aExtraParams = VulcanRTFuncs.Functions.ACloneShallow(oFactory.ExtraParams);
        if (oFactory.lProjectIDParam)
        {
            // Grows the copy by one and shifts all entries right so the project number becomes the
            // first parameter: extra params {a, b} become {projectNo, a, b}.
            VulcanRTFuncs.Functions.ASize(aExtraParams, VulcanRTFuncs.Functions.ALen(aExtraParams) + 1);
            VulcanRTFuncs.Functions.AIns(aExtraParams, 1);
            // The factory's own project takes precedence; the window's project is the fallback.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFactory.Project)))
            {
                aExtraParams.__SetElement(oFactory.Project.Number, 0);
            }
            else
            {
                aExtraParams.__SetElement(this.oProject.Number, 0);
            }
        }
        __Array aParams;
        if (!VulcanRTFuncs.Functions.Empty(oFactory.LimitItemParams))
        {
            // The flag only swaps the argument order given to ArrayMerge, which sets which group
            // of parameters comes first.
            if (oFactory.LimitItemParamsBeforeExtraParams)
            {
                aParams = Library.Functions.ArrayMerge(oFactory.LimitItemParams, aExtraParams);
            }
            else
            {
                aParams = Library.Functions.ArrayMerge(aExtraParams, oFactory.LimitItemParams);
            }
        }
        else
        {
            aParams = aExtraParams;
        }
        oSQL = new SQLQuery(this.oProject.Connection, oFactory.Query, aParams, this.oProject.Debug);
        if (!oSQL.Success)
        {
            oSQL.Close();
            return false;
        }
        // Keyed by StrId; when two rows give the same StrId only the first item is kept.
        Dictionary<string, LevelItem> aLevelItems = new Dictionary<string, LevelItem>();
        while (!oSQL.EOF)
        {
            oLevelItem = oFactory.Create(oSQL, this.oProject);
            if (aLevelItems.ContainsKey(oLevelItem.StrId))
            {
            }
            else
            {
                aLevelItems.Add(oLevelItem.StrId, oLevelItem);
            }
            oSQL.Skip(1);
        }
        oSQL.Close();
        // Parent lookup first checks items from this same query, then items already placed in the
        // tree by earlier factories or the top item.
        foreach (LevelItem oValue in (IEnumerable)aLevelItems.Values)
        {
            oLevelItem = oValue;
            if (aLevelItems.ContainsKey(oLevelItem.ParentStrId))
            {
                oParent = aLevelItems[oLevelItem.ParentStrId];
            }
            else
            {
                nAdded = default;
                nAdded = this.ScanAddedParent(oLevelItem);
                if (nAdded != 0)
                {
                    oParent = (LevelItem)__Usual.ToObject(this.aAddedLevelItems.__GetElement((int)nAdded - 1));
                }
                else
                {
                }
            }
            oParent.AppendChild(oLevelItem);
            // Every item is queued for tree placement, whatever order the dictionary returns them
            // in.
            VulcanRTFuncs.Functions.AAdd(aRestLevelItems, __Usual.op_Implicit(oLevelItem));
        }
        // Dictionary order can put a child before its parent, so placement is retried. Example:
        // child C listed before parent P; pass 1 skips C because P has no node yet and places P;
        // pass 2 finds P in aAddedLevelItems and places C. A chain whose nodes come in worst-case
        // order needs one pass per level, up to ten.
        for (item = 1; item <= 10; item = checked(item + 1))
        {
            if (VulcanRTFuncs.Functions.ALen(aRestLevelItems) == 0 || item > 10)
            {
                break;
            }
            nLen = VulcanRTFuncs.Functions.ALen(aRestLevelItems);
            for (n = 1; n <= nLen; n = checked(n + 1))
            {
                oLevelItem = (LevelItem)__Usual.ToObject(this.aRestLevelItems.__GetElement((int)n - 1));
                nAdded = default;
                // A parent is ready once it appears in aAddedLevelItems, including items placed
                // earlier in this same pass.
                nAdded = this.ScanAddedParent(oLevelItem);
                if (nAdded!=0)
                {
                    oParent = (LevelItem)__Usual.ToObject(this.aAddedLevelItems.__GetElement((int)nAdded - 1));
                    this._AddLevelItem(oLevelItem);
                    // Placed entries are set to NIL in place so nLen and the positions stay valid
                    // for the rest of this pass.
                    this.aRestLevelItems.__SetElement(__Usual._NIL, (int)n - 1);
                }
            }
            by = new __Array();
            // Compacts the queue: only entries still waiting are copied, and the copy becomes the
            // queue for the next pass.
            for (n = 1; n <= nLen; n = checked(n + 1))
            {
                if (!VulcanRTFuncs.Functions.Empty(aRestLevelItems.__GetElement((int)n - 1)))
                {
                    VulcanRTFuncs.Functions.AAdd(by, aRestLevelItems.__GetElement((int)n - 1));
                }
            }
            aRestLevelItems = by;
        }
        return true;
    }
    /// <summary>
    /// Removes a node and drops its item from aAddedLevelItems so later parent lookups no longer
    /// find it; AScan gives a 1-based position, 0 when not found.
    /// </summary>
    public override void _DeleteLevelItem(TreeViewItem oTVI)
    {
        int nPos;
        LevelItem oLevelItem = (LevelItem)__Usual.ToObject(oTVI.Value);
        nPos = checked((int)VulcanRTFuncs.Functions.AScan(this.aAddedLevelItems, __Usual.op_Implicit(oLevelItem)));
        if (nPos > 0)
        {
            Library.Functions.aRemove(aAddedLevelItems, nPos);
        }
        this.oTreeView.DeleteItem(oTVI);
    }
    /// <summary>
    /// Depth-first walk over the children of oTVIParent, each child collected before its own
    /// descendants. With lOnlyCheced only checked nodes are collected, but the children of an
    /// unchecked node are still visited.
    /// </summary>
    public override void _GetLevelItems(TreeViewItem oTVIParent, __Array aRes, bool lOnlyCheced)
    {
        if (VulcanRTFuncs.Functions.Empty(oTVIParent))
        {
            return;
        }
        TreeViewItem oTVI;
        oTVI = (TreeViewItem)this.oTreeView.GetFirstChildItem(oTVIParent);
        while (!VulcanRTFuncs.Functions.Empty(oTVI))
        {
            if (lOnlyCheced)
            {
                if (Library.Functions.TreeView_ItemChecked(this.oTreeView, (__Symbol)oTVI.NameSym))
                {
                    VulcanRTFuncs.Functions.AAdd(aRes, oTVI.Value);
                }
            }
            else
            {
                VulcanRTFuncs.Functions.AAdd(aRes, oTVI.Value);
            }
            this._GetLevelItems(oTVI, aRes, lOnlyCheced);
            oTVI = (TreeViewItem)this.oTreeView.GetNextSiblingItem(oTVI);
        }
    }

    /// <summary>
    /// Creates a child of the selected item with the given type through that item's factory,
    /// inserts its node, and links it to the parent object only after the insert succeeds.
    /// </summary>
    public override void Add(int nType)
    {
        LevelItem oLP;
        LevelItem oLevelItem;
        oLP = (LevelItem)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oTreeView.GetSelectedItem()), "Value");
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLP)))
        {
            return;
        }
        LevelItemFactory oFactory = oLP.Factory;
        oLevelItem = oFactory.CreateChild(__Usual.op_Implicit(oLP), __Usual.op_Implicit(this.oProject), nType);
        if (!this._AddLevelItem(oLevelItem))
        {
            return;
        }
        oLP.AppendChild(oLevelItem);
        // With null, UpdateTreeViewItem refreshes the selected node, which is still the parent at
        // this point.
        this.UpdateTreeViewItem(null);
        this.oTreeView.Expand(VulcanRTFuncs.Functions.String2Symbol(oLP.StrId));
        this.oTreeView.EnsureVisible(VulcanRTFuncs.Functions.String2Symbol(oLevelItem.StrId));
        this.oTreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(oLevelItem.StrId));
    }
    /// <summary>
    /// On menu open, empties the dynamic menu and refills it from the selected item's context menu
    /// ids; a menu that is not a DynamicMenu is left unchanged.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual oME = default;
        if (a != null && a.Length > 0)
        {
            oME = a[0];
        }
        LevelItem oLevelItem;
        if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu")), "DYNAMICMENU"))
        {
            DynamicMenu oDM = (DynamicMenu)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu");
            oDM.ClearMenu();
            oLevelItem = this.GetSelectedLevelItem();
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
            {
                oDM.BuildMenu(oLevelItem.ContextMenuAIDs);
            }
        }
        return __Usual._NIL;
    }

    /// <summary>
    /// Creates a type-0 child of the selected item, adds and selects it, then opens its label for
    /// editing; stops quietly if there is no selection, no factory or no new item.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void AddInline(params __Usual[] a)
    {
        LevelItem oLP;
        LevelItem oLevelItem;
        oLP = (LevelItem)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oTreeView.GetSelectedItem()), "Value");
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLP)))
        {
            return;
        }
        LevelItemFactory oFactory = oLP.Factory;
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFactory)))
        {
            return;
        }
        oLevelItem = oFactory.CreateChild(__Usual.op_Implicit(oLP), __Usual.op_Implicit(this.oProject), 0);
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
        {
            return;
        }
        // Links the child here only when CreateChild did not set a Parent, so AddLevelItem will
        // not look the parent up again by symbol.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem.Parent)))
        {
            oLP.AppendChild(oLevelItem);
        }
        this.AddLevelItem(oLevelItem);
        Library.Functions.DebugOutput("ID, parentID", oLevelItem.StrId, oLevelItem.ParentStrId);
        // AddLevelItem selected the new node, so the label edit opens on it.
        this.EditInline();
    }
    /// <summary>
    /// Starts a label edit on the selected node unless it holds the top item. lEdit is true only
    /// for this call, so the begin-edit event it raises is accepted by TreeViewItemEdit.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void EditInline(params __Usual[] a)
    {
        TreeViewItem oTVI;
        oTVI = (TreeViewItem)this.oTreeView.GetSelectedItem();
        if (!VulcanRTFuncs.Functions.Empty(oTVI) && oTVI.Value != this.oTopLevelItem)
        {
            this.lEdit = true;
            this.oTreeView.EditItemLabel(this.GetSelectedItem());
            this.lEdit = false;
        }
    }


    /// <summary>
    /// On a selection change, runs the LevelItemChanged hook and, unless Shift is held, forwards
    /// the change to the owner window by reflection.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
    public override __Usual TreeViewSelectionChanged(params __Usual[] a)
    {
        __Usual oTreeViewSelectionEvent = default;
        if (a != null && a.Length > 0)
        {
            oTreeViewSelectionEvent = a[0];
        }
        TreeViewItem oTVI;
        LevelItem oLevelItem;
        oTVI = (TreeViewItem)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem");
        // Nodes whose Value is not a LevelItem are ignored.
        if (VulcanRTFuncs.Functions.Empty(oTVI) || !VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "LEVELITEM"))
        {
            return __Usual._NIL;
        }
        oLevelItem = (LevelItem)__Usual.ToObject(oTVI.Value);
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
        {
            return __Usual._NIL;
        }
        this.LevelItemChanged(oLevelItem);
        // GetKeyState(16) reads the Win32 Shift key; a negative value means it is down, so
        // forwarding happens only when Shift is up.
        if (VulcanVOWin32APILibrary.Functions.GetKeyState(16) >= 0 && !VulcanRTFuncs.Functions.Empty(this.Owner))
        {
            Window oOwner;
            MethodInfo oMethod;
            System.Type type;
            System.Type[] parameters;
            object[] invokeParams;
            oOwner = (Window)this.Owner;
            type = oOwner.GetType();
            parameters = new System.Type[] {typeof(LevelItem)};
            // A public LevelItemChanged(LevelItem) on the owner is preferred; only when it is
            // missing is the overload taking the item plus old and new nodes tried. With neither,
            // nothing is sent.
            oMethod = type.GetMethod("LevelItemChanged", parameters);
            if (oMethod != null)
            {
                invokeParams = new object[] {oLevelItem};
                oMethod.Invoke(oOwner, invokeParams);
            }
            else
            {
                parameters = new System.Type[] {typeof(LevelItem), typeof(TreeViewItem), typeof(TreeViewItem)};
                oMethod = type.GetMethod("LevelItemChanged", parameters);
                if (oMethod != null)
                {
                    invokeParams = new object[] {oLevelItem, __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "OldTreeViewItem")), __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem"))};
                    oMethod.Invoke(oOwner, invokeParams);
                }
            }
        }
        return __Usual._NIL;
    }
    /// <summary>
    /// Adds an item and then its whole subtree, parents before children so each child's parent node
    /// already exists; children are tried even if the item's own insert failed.
    /// </summary>
    public override void AddLevelItemWithChilds(LevelItem oLevelItem)
    {
        this._AddLevelItem(oLevelItem);
        __Array aChilds;
        int i;
        aChilds = oLevelItem.Children;
        for (i = 1; i <= checked((int)VulcanRTFuncs.Functions.ALen(aChilds)); i = checked(i + 1))
        {
            this.AddLevelItemWithChilds((LevelItem)__Usual.ToObject(aChilds.__GetElement(checked(i - 1))));
        }
    }
    /// <summary>
    /// Adds the top item, its full subtree, and opens the top node; this fills the tree from an
    /// in-memory hierarchy instead of the factory queries.
    /// </summary>
    public override void AddTopItemWithChilds(LevelItem oTopLevelItem)
    {
        this._AddTopItem(oTopLevelItem);
        __Array aChilds;
        int i;
        aChilds = oTopLevelItem.Children;
        for (i = 1; i <= checked((int)VulcanRTFuncs.Functions.ALen(aChilds)); i = checked(i + 1))
        {
            this.AddLevelItemWithChilds((LevelItem)__Usual.ToObject(aChilds.__GetElement(checked(i - 1))));
        }
        this.oTreeView.Expand(VulcanRTFuncs.Functions.String2Symbol(oTopLevelItem.StrId));
    }
    /// <summary>
    /// Fills the tree from the factories. oTopLevelItem must be set first, otherwise only a debug
    /// message is written. At the first factory that fails, an error box is shown and nodes added
    /// so far stay in the tree.
    /// </summary>
    public override void BuildTreeView()
    {
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oTopLevelItem)))
        {
            Library.Functions.DebugOutput("TopLevelItem must be set before calling BuildTreeView()");
        }
        else
        {
            UInt32 item;
            LevelItemFactory oFactory;
            this._AddTopItem(oTopLevelItem);
            UInt32 nFactories = VulcanRTFuncs.Functions.ALen(aBuildFactories);
            for (item = 1; item <= nFactories; item = checked(item + 1))
            {
                oFactory = (LevelItemFactory)__Usual.ToObject(this.aBuildFactories.__GetElement((int)item - 1));
                if (!this._BuildLevelItems(oFactory))
                {
                    Library.Functions.ErrorMsgBox("", "Unable to build treeview", this);
                    Library.Functions.DebugOutput("Unable to build treeview, _BuildLevelItems() failed for factory: " + VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(oFactory)));
                    return;
                }
            }
            this.oTreeView.Expand(VulcanRTFuncs.Functions.String2Symbol(oTopLevelItem.StrId));
            this.oTreeView.Show();
        }
    }
    /// <summary>
    /// Clears bold on every placed item's node, looked up by StrId, without walking up to parents.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void ClearAllBold(params __Usual[] a)
    {
        UInt32 n;
        LevelItem oLevelItem;
        UInt32 nLen = VulcanRTFuncs.Functions.ALen(aAddedLevelItems);
        for (n = 1; n <= nLen; n = checked(n + 1))
        {
            oLevelItem = (LevelItem)__Usual.ToObject(this.aAddedLevelItems.__GetElement((int)n - 1));
            this.SetStrIdBold(oLevelItem.StrId, false, false);
        }
    }
    /// <summary>
    /// Empties the tree and both item lists and clears the top item, so BuildTreeView needs a new
    /// top item before it can run again.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void ClearTreeView(params __Usual[] a)
    {
        this.oTreeView.DeleteAll();
        this.aAddedLevelItems = new __Array();
        this.aRestLevelItems = new __Array();
        this.oTopLevelItem = null;
    }
    /// <summary>
    /// Removes the selected item without asking first; the node is deleted only if the item's
    /// Remove succeeds.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void DeleteLevel(params __Usual[] a)
    {
        TreeViewItem oTVI;
        LevelItem oLI;
        TreeViewItem oParentTVI;
        oTVI = (TreeViewItem)this.oTreeView.GetSelectedItem();
        if (VulcanRTFuncs.Functions.Empty(oTVI) || VulcanRTFuncs.Functions.Empty(oTVI.Value))
        {
            return;
        }
        oLI = (LevelItem)__Usual.ToObject(oTVI.Value);
        // The parent node is captured before deletion because afterwards the deleted node's symbol
        // no longer leads to it.
        oParentTVI = (TreeViewItem)this.oTreeView.GetParentItem(oTVI.NameSym);
        if (oLI.Remove())
        {
            this._DeleteLevelItem(oTVI);
            this.oTreeView.EnsureVisible(oParentTVI);
        }
    }
    /// <summary>
    /// After a confirmation showing the item's type and label, removes the selected item and its
    /// node; the top item cannot be deleted this way.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void DeleteLevelItem(params __Usual[] a)
    {
        TreeViewItem oTVI;
        LevelItem oLI;
        oTVI = (TreeViewItem)this.oTreeView.GetSelectedItem();
        if (VulcanRTFuncs.Functions.Empty(oTVI) || oTVI.Value == this.oTopLevelItem)
        {
            return;
        }
        oLI = (LevelItem)__Usual.ToObject(oTVI.Value);
        if (Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE") + " " + VulcanRTFuncs.Functions.Lower(oLI.TypeText), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE2") + " " + VulcanRTFuncs.Functions.Lower(oLI.TypeText) + ": " + oLI.Label, this))
        {
            if (oLI.Remove())
            {
                this._DeleteLevelItem(oTVI);
                this.oTreeView.SetFocus();
            }
        }
    }
    /// <summary>
    /// Passes the key to the base window first, then, in edit mode only, maps Win32 key codes: F2
    /// (113) renames, Delete (46) deletes, Insert (45) adds a child.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
    public override __Usual OnKey(params __Usual[] a)
    {
        __Usual oCon = default, wKeyCode = default;
        if (a != null && a.Length > 0)
        {
            oCon = a[0];
            if (a.Length > 1)
            {
                wKeyCode = a[1];
            }
        }
        base.OnKey(oCon, wKeyCode);
        if (this.lUseEditMode)
        {
            if (wKeyCode == 113)
            {
                this.EditInline();
            }
            else if (wKeyCode == 46)
            {
                this.DeleteLevelItem();
            }
            else if (wKeyCode == 45)
            {
                this.AddInline();
            }
        }
        return __Usual._NIL;
    }
    /// <summary>
    /// Refreshes an item's node from the item. If the node's parent still matches ParentStrId, the
    /// label and images are updated in place; otherwise the node is deleted and added again under
    /// the new parent.
    /// </summary>
    public override void UpdateLevelItem(LevelItem oLevelItem)
    {
        TreeViewItem oTVI;
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
        {
            return;
        }
        oTVI = (TreeViewItem)this.oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(oLevelItem.StrId));
        if (VulcanRTFuncs.Functions.Empty(oTVI))
        {
            Library.Functions.DebugOutput("ERROR: unable to get tree view item for object ", __Usual.op_Implicit(oLevelItem), " sym ", oLevelItem.StrId);
        }
        else if (oLevelItem.ParentStrId == "" && oTVI.Parent == null || (__Usual)VulcanRTFuncs.Functions.String2Symbol(oLevelItem.ParentStrId) == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTVI.Parent), "NameSym"))
        {
            oTVI.TextValue = oLevelItem.Label;
            oTVI.ImageIndex = oLevelItem.TreeImageIndex;
            oTVI.SelectedImageIndex = oLevelItem.TreeSelectedImageIndex;
            oTVI.OverlayImageIndex = oLevelItem.StateImageIndex;
            this.oTreeView.SetItemAttributes(oTVI);
        }
        else
        {
            this.oTreeView.DeleteItem(oTVI);
            this.AddLevelItem(oLevelItem);
        }
    }
    /// <summary>
    /// Returns every item below the node GetFirstChildItem returns, in depth-first order; that
    /// node's own item is not included.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override __Array GetLevelItems(params __Usual[] a)
    {
        __Array aLevelItems;
        TreeViewItem oTVI;
        aLevelItems = new __Array();
        oTVI = (TreeViewItem)this.oTreeView.GetFirstChildItem();
        this._GetLevelItems(oTVI, aLevelItems, false);
        return aLevelItems;
    }
    /// <summary>
    /// Same walk as GetLevelItems but keeps only checked nodes; returns null when the tree lacks
    /// the style 256 flag (Win32 TVS_CHECKBOXES), since without checkboxes nothing can be checked.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override __Array GetLevelItemsChecked(params __Usual[] a)
    {
        __Array aLevelItems;
        TreeViewItem oTVI;
        if (!this.oTreeView.HasStyle(256))
        {
            return null;
        }
        aLevelItems = new __Array();
        oTVI = (TreeViewItem)this.oTreeView.GetFirstChildItem();
        this._GetLevelItems(oTVI, aLevelItems, true);
        return aLevelItems;
    }
    /// <summary>
    /// Resolves the selection to an IfcObject. A spatial structure container is tested first and
    /// yields its first child element, an item that is itself an IfcObject is returned as is, and
    /// any other item yields its IfcObject property.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override IfcObject GetSelectedIfcObject(params __Usual[] a)
    {
        LevelItem oLevelItem;
        oLevelItem = this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
        {
            return null;
        }
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {
            IfcSpatialStructureElementContainer oIfcSpatialStructureElementContainer;
            oIfcSpatialStructureElementContainer = (IfcSpatialStructureElementContainer)oLevelItem;
            return (IfcSpatialStructureElement)__Usual.ToObject(oIfcSpatialStructureElementContainer.ChildElements.__GetElement(0));
        }
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "IFCOBJECT"))
        {
            return (IfcObject)oLevelItem;
        }
        return oLevelItem.IfcObject;
    }
    /// <summary>
    /// Returns the selected item only when it is a spatial structure element container; otherwise
    /// null, including when nothing is selected.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override IfcSpatialStructureElementContainer GetSelectedElementContainer(params __Usual[] a)
    {
        LevelItem oLevelItem;
        oLevelItem = this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {
            return (IfcSpatialStructureElementContainer)oLevelItem;
        }
        return null;
    }
    /// <summary>
    /// Returns the selected item's ID, or 0 when no LevelItem is selected.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override int GetSelectedLevelID(params __Usual[] a)
    {
        LevelItem oLevelItem;
        oLevelItem = this.GetSelectedLevelItem();
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
        {
            return oLevelItem.ID;
        }
        return 0;
    }
    /// <summary>
    /// Sets a node's bold state and, if asked, its ancestors' too. The walk up stops at the first
    /// node already in the wanted state: bolding a leaf whose grandparent is already bold changes
    /// the leaf and its parent only.
    /// </summary>
    public override void SetTVIBold(TreeViewItem oTVI, bool lSetBold, bool lRecursiveParents)
    {
        if (VulcanRTFuncs.Functions.Empty(oTVI))
        {
            return;
        }
        if ((bool)oTVI.Bold != lSetBold)
        {
            oTVI.Bold = lSetBold;
            this.oTreeView.SetItemAttributes(oTVI);
            if (lRecursiveParents)
            {
                this.SetTVIBold((TreeViewItem)oTVI.Parent, lSetBold, lRecursiveParents);
            }
        }
    }
    /// <summary>
    /// Returns the selected node's LevelItem, or null when nothing is selected or the node's Value
    /// is another type.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override LevelItem GetSelectedLevelItem(params __Usual[] a)
    {
        if (VulcanRTFuncs.Functions.Empty(this.GetSelectedItem()) || !VulcanRTFuncs.Functions.IsInstanceOfUsual(this.GetSelectedItem().Value, "LEVELITEM"))
        {
            return null;
        }
        LevelItem oLI;
        oLI = (LevelItem)this.GetSelectedItem().Value;
        return oLI;
    }
    /// <summary>
    /// Style 8 is the Win32 TVS_EDITLABELS flag, which the tree needs for the label edits
    /// EditInline starts; the flag turns on the edit keys.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void StartTreeEditMode(params __Usual[] a)
    {
        this.oTreeView.SetStyle(8);
        this.lUseEditMode = true;
    }
    /// <summary>
    /// Passes an updated item to the owner through a late-bound LEVELITEMUPDATED call, only when
    /// the owner has that method.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oLevelItem" })]
    public override void LevelItemUpdated(params __Usual[] a)
    {
        __Usual oLevelItem = default;
        if (a != null && a.Length > 0)
        {
            oLevelItem = a[0];
        }
        if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LEVELITEMUPDATED"))
        {
            VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("LEVELITEMUPDATED"), oLevelItem);
        }
    }
    /// <summary>
    /// Hook run after each successful insert by _AddLevelItem; empty here.
    /// </summary>
    public override void PostAdd(TreeViewItem oTVI)
    {
    }
    /// <summary>
    /// Hook that picks the symbol of the node a new item goes under; by default the item's
    /// ParentStrId, and an empty ParentStrId gives an empty symbol.
    /// </summary>
    public override __Symbol PreAdd(TreeViewItem oTVI, LevelItem oLevelItem)
    {
        return VulcanRTFuncs.Functions.String2Symbol(oLevelItem.ParentStrId);
    }
    /// <summary>
    /// Looks up the node by the StrId's symbol and hands it to SetTVIBold, which ignores an empty
    /// result.
    /// </summary>
    public override void SetStrIdBold(string cStrId, bool lSetBold, bool lRecursiveParents)
    {
        TreeViewItem oTVI = (TreeViewItem)this.oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(cStrId));
        this.SetTVIBold(oTVI, lSetBold, lRecursiveParents);
    }
    /// <summary>
    /// Handles both ends of a label edit. At the start, edits are refused (nonzero
    /// EventReturnValue) unless edit mode is on and EditInline began them. At the end, the new text
    /// becomes the item's Name and the item is saved.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oTreeViewEditEvent" })]
    public override __Usual TreeViewItemEdit(params __Usual[] a)
    {
        __Usual oTreeViewEditEvent = default;
        if (a != null && a.Length > 0)
        {
            oTreeViewEditEvent = a[0];
        }
        TreeViewEditEvent oEditEvent;
        TreeViewItem oTVI;
        LevelItem oLevelItem;
        string cOldText = "";
        oEditEvent = (TreeViewEditEvent)oTreeViewEditEvent;
        if (oEditEvent.EditBeginning)
        {
            if (!this.lEdit || !this.lUseEditMode)
            {
                this.EventReturnValue = -1;
                return __Usual._NIL;
            }
            return base.TreeViewItemEdit(oEditEvent);
        }
        oTVI = oEditEvent.TreeViewItem;
        if (oTVI.Value == this.oTopLevelItem || !this.lUseEditMode)
        {
            return __Usual._NIL;
        }
        oLevelItem = (LevelItem)__Usual.ToObject(oTVI.Value);
        cOldText = oLevelItem.Name;
        // An empty edit text keeps the old Name, but the item is still saved.
        if (!VulcanRTFuncs.Functions.Empty(oEditEvent.EditText))
        {
            oLevelItem.Name = oEditEvent.EditText.Trim();
        }
        // On success the node shows Label, which can differ from the edited Name; on failure the
        // old Name is restored and editing opens again so the user can retry.
        if (oLevelItem.Save())
        {
            oTVI.TextValue = oLevelItem.Label;
            this.oTreeView.SetItemAttributes(oTVI);
            this.LevelItemUpdated(__Usual.op_Implicit(oLevelItem));
        }
        else
        {
            oLevelItem.Name = cOldText;
            this.EditInline();
        }
        return __Usual._NIL;
    }
    /// <summary>
    /// Hook run on each accepted selection change before the owner is notified; empty here.
    /// </summary>
    public override void LevelItemChanged(LevelItem oLevelItem)
    {
    }
    /// <summary>
    /// Refreshes a node, or the selected one when null is passed, from its LevelItem. Unlike
    /// _AddLevelItem, both the normal and the selected image are set to TreeImageIndex.
    /// </summary>
    public override void UpdateTreeViewItem(TreeViewItem oTVI)
    {
        LevelItem oLevelItem;
        if (VulcanRTFuncs.Functions.Empty(oTVI))
        {
            oTVI = this.GetSelectedItem();
        }
        if (!VulcanRTFuncs.Functions.Empty(oTVI))
        {
            oLevelItem = (LevelItem)__Usual.ToObject(oTVI.Value);
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
            {
                oTVI.TextValue = oLevelItem.Label;
                oTVI.ImageIndex = (oTVI.SelectedImageIndex = oLevelItem.TreeImageIndex);
                oTVI.OverlayImageIndex = oLevelItem.StateImageIndex;
                this.oTreeView.SetItemAttributes(oTVI);
            }
        }
    }
}
