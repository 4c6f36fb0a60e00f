/*
 * Shows a hierarchy of LevelItem objects in a tree view and keeps the tree nodes and the items'
 * parent/child links in step. BuildTreeView adds the top item, then runs each factory in
 * aBuildFactories through _BuildLevelItems. That method queries rows, turns them into items, links
 * each to a parent found among the same rows or among items already in the tree, and adds to the
 * tree those whose parent node exists, over up to ten passes. aAddedLevelItems records every
 * placed item and is what parent lookups, bolding and deletion work against. Nodes are named by
 * each item's StrId as a symbol and placed under the symbol of its ParentStrId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Library;
using static VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Subclasses hook in through PreAdd (choose the parent symbol), PostAdd (after a node is
    /// added) and LevelItemChanged (on selection). oProject, oTopLevelItem and aBuildFactories must
    /// be set before BuildTreeView runs.
    /// </summary>
    public class LevelItemTreeWindow : Vo.Library.TreeWindow
    {
        /// <summary>VO's Init (owner, project): the tree view's menu, which MenuInit fills from the selected item.</summary>
        public LevelItemTreeWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // Only when the second argument is a Project does the tree get a DynamicMenu; MenuInit
            // later clears and refills that menu from the selected item.
            if (args.Length > 1 && __Usual.ToObject(args[1]) is Torvoza.Galtenix.Classes.Project oOwnerProject)
            {
                oTreeView.ContextMenu = __Usual.op_Implicit(new DynamicMenu(oOwnerProject, 1));
            }
        }

        /// <summary>
        /// Supplies the connection for every factory query and the fallback project number, so it
        /// must be set before BuildTreeView.
        /// </summary>
        protected Torvoza.Galtenix.Classes.Project oProject;
        /// <summary>
        /// Factories run in array order by BuildTreeView; the first one whose query fails stops the
        /// build.
        /// </summary>
        protected __Array aBuildFactories;
        /// <summary>
        /// Root item; BuildTreeView needs it, and DeleteLevelItem, EditInline and TreeViewItemEdit
        /// compare node values against it by reference to leave the root alone.
        /// </summary>
        protected Torvoza.Galtenix.Classes.LevelItem oTopLevelItem;
        /// <summary>
        /// Every item placed in the tree, in the order added; parent lookups scan it by StrId, and
        /// it is reset only by ClearTreeView.
        /// </summary>
        private __Array aAddedLevelItems = new __Array();
        /// <summary>
        /// Items whose parent node was not yet in the tree; leftovers persist across factory calls,
        /// so a later factory's passes also retry earlier leftovers.
        /// </summary>
        private __Array aRestLevelItems = new __Array();
        /// <summary>
        /// TRUE if user is allowed to edit the tree using the 'F2', 'Del' and 'Insert' keys
        /// </summary>
        protected bool lUseEditMode;
        /// <summary>
        /// TRUE if in edit mode
        /// </summary>
        protected bool lEdit;
        /// <summary>
        /// Counter for generated StrIds; it starts at zero, so the first item without a StrId gets
        /// an id made from 1, the next from 2.
        /// </summary>
        protected int nItemId;

        /// <summary>
        /// Style tested by GetLevelItemsChecked; without it that method returns null.
        /// </summary>
        private const int TREEVIEW_CHECKBOXES = 0x0100;
        /// <summary>
        /// Style set by StartTreeEditMode so node labels can be edited.
        /// </summary>
        private const uint TREEVIEW_EDITLABELS = 0x0008;
        /// <summary>
        /// Key codes compared against wKeyCode in OnKey.
        /// </summary>
        private const uint VK_F2 = 113;
        private const uint VK_DEL = 46;
        private const uint VK_INSERT = 45;
        /// <summary>
        /// Passed to GetKeyState in TreeViewSelectionChanged to detect a held Shift key.
        /// </summary>
        private const int VK_SHIFT = 16;

        /// <summary>
        /// Puts one item under the node symbol returned by PreAdd, which by default is its
        /// ParentStrId. Only after AddItem succeeds is the item recorded in aAddedLevelItems and
        /// passed to PostAdd. This changes only the tree; callers set the item's Parent/Children
        /// links themselves. Returns false with debug output for an empty tree, an empty item or a
        /// failed add.
        /// </summary>
        public virtual bool _AddLevelItem(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            bool result;
            if (Empty(oTreeView) || Empty(__Usual.op_Implicit(oLevelItem)))
            {
                Functions.DebugOutput("Unable to add item. Empty treeview or levelitem");
                result = false;
            }
            else
            {
                // An empty StrId is replaced on the item itself, so the node gets a distinct
                // symbol and later lookups by StrId find it.
                if (oLevelItem.StrId == "")
                {
                    oLevelItem.StrId = AsString(++nItemId);
                }
                TreeViewItem oTVI = new TreeViewItem();
                oTVI.NameSym = String2Symbol(oLevelItem.StrId);
                oTVI.Value = __Usual.op_Implicit(oLevelItem);
                oTVI.TextValue = oLevelItem.Label;
                oTVI.ImageIndex = oLevelItem.TreeImageIndex;
                oTVI.SelectedImageIndex = oLevelItem.TreeSelectedImageIndex;
                oTVI.OverlayImageIndex = oLevelItem.StateImageIndex;
                // A failed add returns early, so the item is neither recorded nor passed to
                // PostAdd.
                if (
                (oTreeView.AddItem(PreAdd(oTVI, oLevelItem), oTVI)) == false
                )
                {
                    Functions.DebugOutput("ERROR", "Unable TO add item TO treeview" + oLevelItem.Label + " (sym: " + oLevelItem.StrId + ", TO: " + oLevelItem.ParentStrId + " OBJECT: " + AsString(__Usual.op_Implicit(oLevelItem)) + ")");
                    result = false;
                    return result;
                }
                AAdd(aAddedLevelItems, __Usual.op_Implicit(oLevelItem));
                PostAdd(oTVI);
                result = true;
            }
            return  result;
        }

        /// <summary>
        /// Removes the node and takes its item out of aAddedLevelItems, matched by value. AScan
        /// gives a 1-based position and 0 when absent, in which case only the node is deleted. The
        /// item itself is not removed from its parent or the database.
        /// </summary>
        public virtual void _DeleteLevelItem(Vulcan.VO.TreeViewItem oTVI)
        {
            int nPos;
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oTVI.Value));
            nPos = (int) AScan(aAddedLevelItems, __Usual.op_Implicit(oLevelItem));
            if (nPos > 0)
            {
                Functions.ARemove(aAddedLevelItems, nPos);
            }
            oTreeView.DeleteItem(oTVI);
            return;
        }

        /// <summary>
        /// Creates a child of type nType under the selected item via the item's factory. The
        /// parent/child link is made only if the node was added. The parent node is then refreshed,
        /// expanded, and the new node shown and selected.
        /// </summary>
        public virtual void Add(int nType)
        {
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value")));
            if (Empty(__Usual.op_Implicit(oLevelItem)))
            {
                return;
            }
            Torvoza.Galtenix.Classes.LevelItem oNewLevelItem = oLevelItem.Factory.CreateChild(__Usual.op_Implicit(oLevelItem), __Usual.op_Implicit(oProject), nType);
            if (_AddLevelItem(oNewLevelItem))
            {
                oLevelItem.AppendChild(oNewLevelItem);
                // Null makes UpdateTreeViewItem use the selected node, which here is still the
                // parent, so the parent's label and images are refreshed before the selection
                // moves.
                UpdateTreeViewItem(null);
                oTreeView.Expand(String2Symbol(oLevelItem.StrId));
                oTreeView.EnsureVisible(String2Symbol(oNewLevelItem.StrId));
                oTreeView.SelectItem(String2Symbol(oNewLevelItem.StrId));
            }
            return;
        }

        /// <summary>
        /// The parameter hides the field of the same name, so this does not set oTopLevelItem. The
        /// node goes under the ROOT symbol in bold and is recorded in aAddedLevelItems, so
        /// first-level items can find it as their parent. Unlike _AddLevelItem, it neither checks
        /// AddItem's result nor calls PreAdd or PostAdd.
        /// </summary>
        public virtual void _AddTopItem(Torvoza.Galtenix.Classes.LevelItem oTopLevelItem)
        {
            TreeViewItem oTVI = new TreeViewItem();
            oTVI.NameSym = String2Symbol(oTopLevelItem.StrId);
            oTVI.Value = __Usual.op_Implicit(oTopLevelItem);
            oTVI.TextValue = oTopLevelItem.Label;
            oTVI.ImageIndex = oTopLevelItem.TreeImageIndex;
            oTVI.SelectedImageIndex = oTopLevelItem.TreeSelectedImageIndex;
            oTVI.OverlayImageIndex = oTopLevelItem.StateImageIndex;
            oTVI.Bold = true;
            oTreeView.AddItem(new __Symbol("ROOT"), oTVI);
            AAdd(aAddedLevelItems, __Usual.op_Implicit(oTopLevelItem));
            return;
        }

        /// <summary>
        /// Appends the values of all nodes below oTVIParent to aRes in depth-first order, each node
        /// before its children and then its next sibling. The start node itself is not included.
        /// Example: with children B (holding C) and D, aRes gets B, C, D. With lOnlyCheced,
        /// unchecked nodes are left out but their descendants are still visited.
        /// </summary>
        public virtual void _GetLevelItems(Vulcan.VO.TreeViewItem oTVIParent, Vulcan.__Array aRes, bool lOnlyCheced)
        {
            if (Empty(oTVIParent))
            {
                return;
            }
            TreeViewItem oTVIChild;
            oTVIChild = (TreeViewItem)(oTreeView.GetFirstChildItem(oTVIParent));
            while (!(Empty(oTVIChild)))
            {
                if (lOnlyCheced)
                {
                    if ((Functions.TreeView_ItemChecked(oTreeView, (__Symbol)oTVIChild.NameSym)) == true)
                    {
                        AAdd(aRes, oTVIChild.Value);
                    }
                }
                else
                {
                    AAdd(aRes, oTVIChild.Value);
                }
                _GetLevelItems(oTVIChild, aRes, lOnlyCheced);
                oTVIChild = (TreeViewItem)(oTreeView.GetNextSiblingItem(oTVIChild));
            }
            return;
        }

        /// <summary>
        /// Runs the factory's query, builds one item per row, links the items to parents and adds
        /// them to the tree. Returns false only when the query fails; items that still have no
        /// parent node after the passes stay in aRestLevelItems, and true is returned.
        /// </summary>
        public virtual bool _BuildLevelItems(Torvoza.Galtenix.Classes.LevelItemFactory oFactory /*factory class*/)
        {
            Torvoza.Galtenix.Classes.LevelItem oParentItem = null;
            bool result;
            __Array aParams = ACloneShallow(oFactory.ExtraParams);
            // The project number is inserted as the first query parameter, ahead of the extra
            // params. The factory's own project is preferred, and this window's project is the
            // fallback. aParams is a copy of the factory's ExtraParams, so a rebuild of the tree
            // starts again from the factory's own params.
            if (oFactory.lProjectIDParam)
            {
                // ASize adds an empty slot at the end, and AIns at position 1 shifts everything
                // right into it, freeing the first slot for the number (set through zero-based
                // index 0). Example: {a,b} becomes {a,b,NIL}, then {NIL,a,b}, then {nr,a,b}.
                ASize(aParams, ALen(aParams) + 1);
                AIns(aParams, 1);
                if ((Empty(__Usual.op_Implicit(oFactory.Project))) == true)
                {
                    aParams.__SetElement(((ProjectBase)(oProject)).Number, 0);
                }
                else
                {
                    aParams.__SetElement(((ProjectBase)(oFactory.Project)).Number, 0);
                }
            }
            __Array aParams2;
            // LimitItemParamsBeforeExtraParams decides which array ArrayMerge receives first, and
            // so the order of the query parameters.
            if (! (Empty(oFactory.LimitItemParams)))
            {
                if (oFactory.LimitItemParamsBeforeExtraParams)
                {
                    aParams2 = Functions.ArrayMerge(oFactory.LimitItemParams, aParams);
                }
                else
                {
                    aParams2 = Functions.ArrayMerge(aParams, oFactory.LimitItemParams);
                }
            }
            else
            {
                aParams2 = aParams;
            }
            // The connection always comes from this window's project, even when the factory's own
            // Project supplied the number.
            Torvoza.Galtenix.Library.CSQLQuery oQry = new Vo.Library.SQLQuery(((ProjectBase)(oProject)).Connection, oFactory.Query, aParams2);
            // On failure the query is closed before returning, and BuildTreeView then stops with
            // an error box.
            if (!(oQry.Success))
            {
                oQry.Close();
                result = false;
                return  result;
            }
            // Keyed by StrId, so when two rows give the same StrId only the first item is kept.
            // The linking loop walks Values, whose order Dictionary does not promise.
            Dictionary< string, Torvoza.Galtenix.Classes.LevelItem> hLevelItems = new Dictionary<string, LevelItem>();
            while (!((oQry.EOF)))
            {
                // Create reads the current row; Skip(1) then moves to the next row until EOF.
                Torvoza.Galtenix.Classes.LevelItem oLevelItem = oFactory.Create((Vo.Library.SQLQuery)oQry, oProject);
                if ( hLevelItems.ContainsKey(oLevelItem.StrId))
                {
                    // Lkey already exists in the hash Table ?!?
                }
                else
                {
                    hLevelItems.Add(oLevelItem.StrId, oLevelItem);
                }
                oQry.Skip(1);
            }
            oQry.Close();
            // Second Part: Build Tree
            foreach (Torvoza.Galtenix.Classes.LevelItem oLevelItem in hLevelItems.Values)
            {
                // Reset for each item so it never takes the previous item's parent.
                oParentItem = null;
                // Is parent in same class (same structure) ?
                if (hLevelItems.ContainsKey(oLevelItem.ParentStrId))
                {
                    oParentItem = hLevelItems[oLevelItem.ParentStrId];
                }
                else
                {
                    // no -> already in tree? 
                    uint nIdx = AScan(aAddedLevelItems, new ParentStrIdCodeblock(oLevelItem));
                    // AScan's result is 1-based, so 1 is subtracted for the zero-based
                    // __GetElement.
                    if (nIdx != 0)
                    {
                        // yes
                        oParentItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((aAddedLevelItems.__GetElement((int)nIdx - 1)));
                    }
                }
                // AppendChild only links the items; no node is created here. Every item, with or
                // without a parent found, then goes into aRestLevelItems to get its node in the
                // passes below.
                if (oParentItem != null)
                {
                    oParentItem.AppendChild(oLevelItem);
                }
                // Pool for levelitems without parent(s)
                AAdd(aRestLevelItems, __Usual.op_Implicit(oLevelItem));
            }
            // Try to build parent structure (max. 10 iterations)
            uint nLen2 = 1;
            // Each pass adds the items whose parent StrId is already recorded in aAddedLevelItems.
            // An added item is appended there at once, so its children can follow later in the
            // same pass or in the next one. Example: items C, B, A, where A's parent is in the
            // tree and B is under A and C under B: pass 1 adds A, pass 2 adds B, pass 3 adds C.
            // After ten passes the remaining items are kept for the next call.
            while ((ALen(aRestLevelItems) != 0) && (nLen2 <= 10))
            {
                uint nLen = ALen(aRestLevelItems);
                for (uint i = 1; i <= nLen; i++)
                {
                    Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((aRestLevelItems.__GetElement((int)i - 1)));
                    // ParentStrIdCodeblock matches an added item whose StrId equals this item's
                    // ParentStrId.
                    if (AScan(aAddedLevelItems, new ParentStrIdCodeblock(oLevelItem)) != 0)
                    {
                        _AddLevelItem(oLevelItem); // this will find the parent
                        // NIL marks the slot as handled; the array is compacted only after the
                        // pass, so the indexes used in this loop stay valid.
                        aRestLevelItems.__SetElement(__Usual._NIL, (int)i - 1);
                    }
                }
                __Array aNew = new __Array();
                for (uint i = 1; i <= nLen; i++)
                {
                    if (! (Empty(aRestLevelItems.__GetElement((int)i - 1))))
                    {
                        AAdd(aNew, aRestLevelItems.__GetElement((int)i - 1));
                    }
                }
                aRestLevelItems = aNew;
                nLen2++;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Handles the Insert key. It creates a type 0 child of the selected item through its
        /// factory, adds and selects it, and then opens the label editor on it. It returns quietly
        /// when nothing is selected or when there is no factory or new item.
        /// </summary>
        public virtual void AddInline(  params Vulcan.__Usual[] a)
        {
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value")));
            if (Empty(__Usual.op_Implicit(oLevelItem)))
            {
                return;
            }
            Torvoza.Galtenix.Classes.LevelItemFactory oFactory = oLevelItem.Factory;
            if (Empty(__Usual.op_Implicit(oFactory)))
            {
                return;
            }
            Torvoza.Galtenix.Classes.LevelItem oLINew = oFactory.CreateChild(__Usual.op_Implicit(oLevelItem), __Usual.op_Implicit(oProject), 0);
            if (Empty(__Usual.op_Implicit(oLINew)))
            {
                return;
            }
            // Links the item only when CreateChild did not set a Parent. AddLevelItem then skips
            // its own linking step, so the item is not appended twice.
            if (Empty(__Usual.op_Implicit(oLINew.Parent)))
            {
                oLevelItem.AppendChild(oLINew);
            }
            AddLevelItem(oLINew);
            Functions.DebugOutput("ID, parentID", oLINew.StrId, oLINew.ParentStrId);
            // EditInline works on the selected node, which AddLevelItem has just made the new
            // item.
            EditInline();
            return;
        }

        /// <summary>
        /// A StrId with no node gives an empty result, which SetTVIBold ignores.
        /// </summary>
        public virtual void SetStrIdBold(string cStrId, bool lSetBold, bool lRecursiveParents)
        {
            TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetItemAttributes(String2Symbol(cStrId)));
            SetTVIBold(oTVI, lSetBold, lRecursiveParents);
            return;
        }

        public virtual void AddLevelItem(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            AddLevelItem(oLevelItem, true);
            return;
        }

        /// <summary>
        /// Adds the node and, when the item has no Parent yet, links it to the item held by the
        /// node named by its ParentStrId. If no such node exists, an error box is shown. With
        /// lSelectItem, the parent is expanded and the new node shown and selected.
        /// </summary>
        public virtual void AddLevelItem(Torvoza.Galtenix.Classes.LevelItem oLevelItem, bool lSelectItem)
        {
            TreeViewItem oTVI;
            string cParent = "";
            if (_AddLevelItem(oLevelItem))
            {
                cParent = oLevelItem.ParentStrId;
                if (Empty(__Usual.op_Implicit(oLevelItem.Parent)))
                {
                    oTVI = (TreeViewItem)(oTreeView.GetItemAttributes(String2Symbol(cParent)));
                    if (!(Empty(oTVI)))
                    {
                        Torvoza.Galtenix.Classes.LevelItem oPrevParent = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oTVI.Value));
                        oPrevParent.AppendChild(oLevelItem);
                    }
                    else
                    {
                        Functions.ErrorMsgBox("Error", "ERROR: Unable to find parent in tree - possible inconsistence in tree", this);
                    }
                }
                if (lSelectItem)
                {
                    {
                        // don't do this when adding top-level items
                        oTreeView.Expand(String2Symbol(cParent));
                        oTreeView.EnsureVisible(String2Symbol(oLevelItem.StrId));
                        oTreeView.SelectItem(String2Symbol(oLevelItem.StrId));
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Adds the item's node and then, recursively, its children's. Parents are added before
        /// children, so each child finds its parent node. Children are still tried when the item's
        /// own add fails. Model links are left as they are.
        /// </summary>
        public virtual void AddLevelItemWithChilds(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            _AddLevelItem(oLevelItem);
            // Children is walked by 1-based position, so i - 1 gives the zero-based element.
            for (int i = 1; i <= ALen(oLevelItem.Children); i++)
            {
                AddLevelItemWithChilds((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oLevelItem.Children.__GetElement(i - 1))));
            }
            return;
        }

        /// <summary>
        /// Empty hook called by TreeViewSelectionChanged for each selected LevelItem; subclasses
        /// override it.
        /// </summary>
        public virtual void LevelItemChanged(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
        }

        /// <summary>
        /// Builds the tree from an already linked hierarchy instead of queries. The parameter hides
        /// the field, so oTopLevelItem is not set here. Afterwards the root is expanded.
        /// </summary>
        public virtual void AddTopItemWithChilds(Torvoza.Galtenix.Classes.LevelItem oTopLevelItem)
        {
            _AddTopItem(oTopLevelItem);
            for (int i = 1; i <= ALen(oTopLevelItem.Children); i++)
            {
                AddLevelItemWithChilds((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oTopLevelItem.Children.__GetElement(i - 1))));
            }
            oTreeView.Expand(String2Symbol(oTopLevelItem.StrId));
            return;
        }

        /// <summary>
        /// Needs oTopLevelItem and aBuildFactories to be set, and does not clear the tree first.
        /// ClearTreeView nulls oTopLevelItem, so a rebuild needs it to be assigned again.
        /// </summary>
        public virtual void BuildTreeView()
        {
            if (Empty(__Usual.op_Implicit(oTopLevelItem)))
            {
                Functions.DebugOutput("TopLevelItem must be set before calling BuildTreeView()");
                return;
            }
            _AddTopItem(oTopLevelItem);
            Torvoza.Galtenix.Classes.LevelItemFactory oFactory;
            uint nLen = ALen(aBuildFactories);
            for (uint i = 1; i <= nLen; i++)
            {
                oFactory = (Torvoza.Galtenix.Classes.LevelItemFactory)__Usual.ToObject((aBuildFactories.__GetElement((int)i - 1)));
                // The first failing factory ends the build: nodes from earlier factories stay, and
                // the tree is neither expanded nor shown.
                if (!(_BuildLevelItems(oFactory)))
                {
                    Functions.ErrorMsgBox("", "Unable to build treeview", this);
                    Functions.DebugOutput("Unable to build treeview, _BuildLevelItems() failed for factory: " + AsString(__Usual.op_Implicit(oFactory)));
                    return;
                }
            }
            oTreeView.Expand(String2Symbol(oTopLevelItem.StrId));
            oTreeView.Show();
            return;
        }

        /// <summary>
        /// Removes the item's node and its aAddedLevelItems entry without confirmation and without
        /// calling Remove on the item.
        /// </summary>
        public virtual void DeleteLevelItem2(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetItemAttributes(String2Symbol(oLevelItem.StrId)));
            if (!(Empty(oTVI)))
            {
                _DeleteLevelItem(oTVI);
            }
            return;
        }

        /// <summary>
        /// Clears bold on every recorded item without recursion, so the top item added bold by
        /// _AddTopItem is cleared too.
        /// </summary>
        public virtual void ClearAllBold(params Vulcan.__Usual[] a)
        {
            uint nLen = ALen(aAddedLevelItems);
            for (uint i = 1; i <= nLen; i++)
            {
                Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((aAddedLevelItems.__GetElement((int)i - 1)));
                SetStrIdBold(oLevelItem.StrId, false, false);
            }
            return;
        }

        /// <summary>
        /// Nulls oTopLevelItem along with the node and item lists; aBuildFactories and nItemId are
        /// kept.
        /// </summary>
        public virtual void ClearTreeView(params Vulcan.__Usual[] a)
        {
            oTreeView.DeleteAll();
            aAddedLevelItems = new __Array();
            aRestLevelItems = new __Array();
            oTopLevelItem = null;
            return;
        }

        /// <summary>
        /// Deletes the selected node without confirmation, and only if the item's Remove returns
        /// true; the parent node is then scrolled into view.
        /// </summary>
        public override void DeleteLevel(params Vulcan.__Usual[] a)
        {
            TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetSelectedItem());
            if ((Empty(oTVI)) || (Empty(oTVI.Value)))
            {
                return;
            }
            TreeViewItem oTVIParent;
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oTVI.Value));
            // The parent is looked up before the delete, while the node still exists.
            oTVIParent = (TreeViewItem)(oTreeView.GetParentItem(oTVI.NameSym));
            if ((oLevelItem.Remove()) == true)
            {
                _DeleteLevelItem(oTVI);
                oTreeView.EnsureVisible(oTVIParent);
            }
            return;
        }

        /// <summary>
        /// Handles the Del key. It asks for confirmation, skips the root item, and removes the node
        /// only when the item's Remove succeeds; then the parent node is selected.
        /// </summary>
        public virtual void DeleteLevelItem()
        {
            TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetSelectedItem());
            if ((Empty(oTVI)) || (oTVI.Value == oTopLevelItem))
            {
                return;
            }
            TreeViewItem oTVIParent;
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oTVI.Value));
            oTVIParent = (TreeViewItem)(oTreeView.GetParentItem(oTVI.NameSym));
            if ((Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_DELETE") + " " + Lower(oLevelItem.TypeText), 
	Languages.Language.GetLang("LANG_CONFIRM_DELETE2") + " " + Lower(oLevelItem.TypeText) + ": " + oLevelItem.Label, this)) == true)
            {
                if ((oLevelItem.Remove()) == true)
                {
                    _DeleteLevelItem(oTVI);
                    // can't focus on deleted control
                    oTreeView.SetFocus();
                    oTreeView.SelectItem(oTVIParent.NameSym);
                }
            }
            return;
        }

        /// <summary>
        /// TreeViewItemEdit lets a label edit begin only while lEdit is true, so edits are accepted
        /// only when started here, never for the root item.
        /// </summary>
        public virtual void EditInline(params Vulcan.__Usual[] a)
        {
            TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetSelectedItem());
            if ((!(Empty(oTVI))) && (oTVI.Value != oTopLevelItem))
            {
                lEdit = true;
                oTreeView.EditItemLabel(oTVI);
                lEdit = false;
            }
            return;
        }

        /// <summary>
        /// With no argument, GetFirstChildItem gives the first top node. _GetLevelItems then
        /// collects the values beneath that node, not the node itself.
        /// </summary>
        public virtual Vulcan.__Array GetLevelItems(params Vulcan.__Usual[] a)
        {
            Vulcan.__Array __functionResult;
            Vulcan.__Array aRes;
            aRes = new __Array();
            TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetFirstChildItem());
            _GetLevelItems(oTVI, aRes, false);
            __functionResult = (aRes );
            return __functionResult;
        }

        /// <summary>
        /// Returns null, not an empty array, when the tree has no checkbox style, so callers must
        /// check for it.
        /// </summary>
        public virtual Vulcan.__Array GetLevelItemsChecked(params Vulcan.__Usual[] a)
        {
            Vulcan.__Array __functionResult;
            Vulcan.__Array aRes;
            if ((oTreeView.HasStyle(TREEVIEW_CHECKBOXES)) == false)
            {
                __functionResult = null;
            }
            else
            {
                aRes = new __Array();
                TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetFirstChildItem());
                _GetLevelItems(oTVI, aRes, true);
                __functionResult = (aRes );
            }
            return __functionResult;
        }

        /// <summary>
        /// A null node means the selected one. Both the normal and the selected image are set from
        /// TreeImageIndex, unlike _AddLevelItem, which uses TreeSelectedImageIndex for the selected
        /// image.
        /// </summary>
        public virtual void UpdateTreeViewItem( TreeViewItem oTVI)
        {
            if (Empty(oTVI))
            {
                oTVI = GetSelectedItem();
            }
            if (!(Empty(oTVI)))
            {
                Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oTVI.Value));
                if (!(Empty(__Usual.op_Implicit(oLevelItem))))
                {
                    oTVI.TextValue = oLevelItem.Label;
                    oTVI.ImageIndex = oTVI.SelectedImageIndex = oLevelItem.TreeImageIndex;
                    oTVI.OverlayImageIndex = oLevelItem.StateImageIndex;
                    oTreeView.SetItemAttributes(oTVI);
                }
            }
            return;
        }

        /// <summary>
        /// Returns 0 when nothing is selected or the selection holds no LevelItem.
        /// </summary>
        public override int GetSelectedLevelID(params Vulcan.__Usual[] a)
        {
            int nID; 
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = GetSelectedLevelItem();
            if (!(Empty(__Usual.op_Implicit(oLevelItem))))
            {
                nID = oLevelItem.ID;
            }
            else
            {
                nID = 0;
            }
            return nID;
        }

        public virtual Torvoza.Galtenix.Classes.LevelItem GetSelectedLevelItem(params Vulcan.__Usual[] a)
        {
            Torvoza.Galtenix.Classes.LevelItem __functionResult;
            // A node whose value is not a LEVELITEM instance gives null instead of a failed cast.
            if (Empty(GetSelectedItem()) || !(VulcanRTFuncs.Functions.IsInstanceOfUsual((GetSelectedItem()).Value, "LEVELITEM")))
            {
                __functionResult = null;
            }
            else
            {
                Torvoza.Galtenix.Classes.LevelItem oLevelItem = (LevelItem)__Usual.ToObject((GetSelectedItem()).Value);
                __functionResult = (oLevelItem );
            }
            return __functionResult;
        }

        /// <summary>
        /// Turns on label editing in the tree as well as the key handling in OnKey and the save
        /// path in TreeViewItemEdit.
        /// </summary>
        public virtual void StartTreeEditMode(params Vulcan.__Usual[] a)
        {
            oTreeView.SetStyle(TREEVIEW_EDITLABELS);
            lUseEditMode = true;
            return;
        }

        /// <summary>
        /// The item argument is optional and passes as NIL when missing; the call is sent
        /// late-bound and only when the owner has a LEVELITEMUPDATED method.
        /// </summary>
        public virtual void LevelItemUpdated(params Vulcan.__Usual[] a)
        {
            var oLevelItem = default(Vulcan.__Usual);
            if (a != null && a.Length >= 1) {
                oLevelItem = a[0]; 
            }
            if ((IsMethod(__Usual.ToObject(this.Owner), "LEVELITEMUPDATED")) == true)
            {
                Send(this.Owner, new __Symbol("LEVELITEMUPDATED"), oLevelItem);
            }
            return;
        }

        /// <summary>
        /// The menu is cleared on each opening so entries do not build up. It is filled from the
        /// selected item's ContextMenuAIDs, and stays empty when nothing is selected.
        /// </summary>
        public override __Usual MenuInit(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual __functionResult;
            var oME = default(Vulcan.__Usual);
            if (a != null && a.Length >= 1) {
                oME = a[0]; 
            }
            DynamicMenu oM;
            if ((IsInstanceOf(__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu")), "DYNAMICMENU")) == true)
            {
                oM = (DynamicMenu)(IVarGet(__Usual.ToObject(oME), "Menu"));
                oM.ClearMenu();
                Torvoza.Galtenix.Classes.LevelItem oLevelItem = GetSelectedLevelItem();
                if (!(Empty(__Usual.op_Implicit(oLevelItem))))
                {
                    oM.BuildMenu(oLevelItem.ContextMenuAIDs);
                }
            }
            __functionResult = __Usual._NIL;
            return __functionResult;
        }

        /// <summary>
        /// The base handler always runs first; F2, Del and Insert are acted on only in edit mode.
        /// </summary>
        public override __Usual OnKey(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual __functionResult;
            var oCon = default(Vulcan.__Usual);
            var wKeyCode = default(Vulcan.__Usual);
            if (a != null) {
                if (a.Length >= 1) {
                    oCon = a[0]; 
                }
                if (a.Length >= 2) {
                    wKeyCode = a[1]; 
                }
            }
            base.OnKey(oCon, wKeyCode);
            if (lUseEditMode)
            {
                if (wKeyCode == VK_F2)
                {
                    EditInline();
                }
                else if (wKeyCode == VK_DEL)
                {
                    DeleteLevelItem();
                }
                else if (wKeyCode ==  VK_INSERT)
                {
                    AddInline();
                }
            }
            __functionResult = __Usual._NIL;
            return __functionResult;
        }

        /// <summary>
        /// Empty hook called after each successful _AddLevelItem, not for the top item.
        /// </summary>
        public virtual void PostAdd(Vulcan.VO.TreeViewItem oTVI)
        {
        }

        /// <summary>
        /// At the start of an edit, anything not begun by EditInline in edit mode is refused by
        /// setting EventReturnValue to -1. At the end, the new name is trimmed and the item saved.
        /// On success, the node shows the item's Label and the owner is told. On failure, the old
        /// name is restored and the editor is reopened. An empty edit text keeps the old name but
        /// still saves.
        /// </summary>
        public override __Usual TreeViewItemEdit(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual __functionResult;
            var oTreeViewEditEvent = default(Vulcan.__Usual);
            if (a != null && a.Length >= 1) {
                oTreeViewEditEvent = a[0]; 
            }
            TreeViewEditEvent oEvent = (TreeViewEditEvent)(oTreeViewEditEvent);
            if (oEvent.EditBeginning)
            {
                if ((lEdit) == false || (lUseEditMode) == false)
                {
                    // user wants to edit feature subclass: prevent
                    EventReturnValue = - 1;
                    __functionResult = __Usual._NIL;
                    return __functionResult;
                }
                return base.TreeViewItemEdit(oTreeViewEditEvent);
            }
            else
            {
                TreeViewItem oTVI = oEvent.TreeViewItem;
                if ((oTVI.Value == oTopLevelItem) || (lUseEditMode) == false)
                {
                    __functionResult = __Usual._NIL;
                    return __functionResult;
                }
                Torvoza.Galtenix.Classes.LevelItem oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject((oTVI.Value));
                string cOldName = oLevelItem.Name;
                if (!(Empty(oEvent.EditText)))
                {
                    oLevelItem.Name = oEvent.EditText.Trim();
                }
                if ((oLevelItem.Save()) == true)
                {
                    // ok, update tree
                    oTVI.TextValue = oLevelItem.Label;
                    oTreeView.SetItemAttributes(oTVI);
                    this.LevelItemUpdated(__Usual.op_Implicit(oLevelItem));
                }
                else
                {
                    oLevelItem.Name = cOldName;
                    EditInline();
                }
                __functionResult = __Usual._NIL;
            }
            return __functionResult;
        }

        /// <summary>
        /// Returns the symbol of the node the item is added under; overriding it changes where
        /// _AddLevelItem places items.
        /// </summary>
        public virtual Vulcan.__Symbol PreAdd(Vulcan.VO.TreeViewItem oTVI, Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            return String2Symbol(oLevelItem.ParentStrId);
        }

        /// <summary>
        /// Walks up through the parents only while a node's bold state differs from lSetBold.
        /// Example: with C under B under A, where A is already bold and B is not, a recursive bold
        /// on C sets C and B and stops at A.
        /// </summary>
        public virtual void SetTVIBold(Vulcan.VO.TreeViewItem oTVI, bool lSetBold, bool lRecursiveParents)
        {
            if (Empty(oTVI))
            {
                return;
            }
            bool lBold = oTVI.Bold;
            if (lBold != lSetBold)
            {
                oTVI.Bold = lSetBold;
                oTreeView.SetItemAttributes(oTVI);
                if ((lRecursiveParents) == true)
                {
                    SetTVIBold((TreeViewItem)(oTVI.Parent), lSetBold, lRecursiveParents);
                }
            }
        }

        /// <summary>
        /// Ignores nodes without a LevelItem. The item goes to this window's LevelItemChanged hook
        /// and, when Shift is up, to the owner window. The owner's LevelItemChanged(LevelItem) is
        /// tried first, otherwise a version that also takes the old and new nodes.
        /// </summary>
        public override __Usual TreeViewSelectionChanged(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual __functionResult;
            var oTreeViewSelectionEvent = default(Vulcan.__Usual);
            if (a != null && a.Length >= 1) {
                oTreeViewSelectionEvent = a[0]; 
            }
            TreeViewItem oTVI = (TreeViewItem)(IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem"));
            if (Empty(oTVI) || !(VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "LEVELITEM")))
            {
                __functionResult = __Usual._NIL;
                return __functionResult;
            }
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = (LevelItem)__Usual.ToObject((oTVI.Value));
            if (Empty(__Usual.op_Implicit(oLevelItem)))
            {
                __functionResult = __Usual._NIL;
                return __functionResult;
            }
            LevelItemChanged(oLevelItem);
            // GetKeyState is negative while the key is down, so a value of at least 0 means Shift
            // is not held.
            if ((VulcanVOWin32APILibrary.Functions.GetKeyState(VK_SHIFT) >= 0) && !(Empty(this.Owner)))
            {
                Type[] aArguments;
                object[] aParams;
                System.Reflection.MethodInfo oMethod;
                Vulcan.VO.Window oWnd = ((Vulcan.VO.Window)(this.Owner));
                Type oType = oWnd.GetType();
                aArguments = new Type[] { typeof(LevelItem) };
                oMethod = oType.GetMethod("LevelItemChanged", aArguments);
                if (oMethod != null)
                {
                    aParams = new object[] { oLevelItem };
                    oMethod.Invoke(oWnd, aParams);
                }
                else
                {
                    aArguments = new Type[] { typeof(LevelItem), typeof(Vulcan.VO.TreeViewItem), typeof(Vulcan.VO.TreeViewItem) };
                    oMethod = oType.GetMethod("LevelItemChanged", aArguments);
                    if (oMethod != null)
                    {
                        aParams = new object[] { oLevelItem, __Usual.ToObject(IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "OldTreeViewItem")), __Usual.ToObject(IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem"))};
                        oMethod.Invoke(oWnd, aParams);
                    }
                }
            }
            __functionResult = __Usual._NIL;
            return __functionResult;
        }

        /// <summary>
        /// When the item's parent is unchanged, its node is refreshed in place. Otherwise the node
        /// is deleted and the item is added again under its new parent through AddLevelItem, which
        /// also selects it.
        /// </summary>
        public virtual void UpdateLevelItem(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
        {
            if (Empty(__Usual.op_Implicit(oLevelItem)))
            {
                return;
            }
            TreeViewItem oTVI = (TreeViewItem)(oTreeView.GetItemAttributes(String2Symbol(oLevelItem.StrId)));
            if (Empty(oTVI))
            {
                Functions.DebugOutput("ERROR: unable to get tree view item for object ", __Usual.op_Implicit(oLevelItem), " sym ", oLevelItem.StrId);
                return;
            }
            // get ID of parentsymbol from parent item
            if ((oLevelItem.ParentStrId == "" && __Usual.ToObject(oTVI.Parent) == null) || (((__Usual)String2Symbol(oLevelItem.ParentStrId) == IVarGet(__Usual.ToObject(oTVI.Parent), "NameSym"))) )
            {
                oTVI.TextValue = oLevelItem.Label;
                oTVI.ImageIndex = oLevelItem.TreeImageIndex;
                oTVI.SelectedImageIndex = oLevelItem.TreeSelectedImageIndex;
                oTVI.OverlayImageIndex = oLevelItem.StateImageIndex;
                oTreeView.SetItemAttributes(oTVI);
            }
            else
            {
                // delete old 
                oTreeView.DeleteItem(oTVI);
                // and add item to new parent
                this.AddLevelItem(oLevelItem);
            }
            return;
        }

        /// <summary>
        /// Search block for AScan: true for an array element whose StrId equals the captured item's
        /// ParentStrId, so a scan finds the item's parent among added items.
        /// </summary>
        private sealed class ParentStrIdCodeblock : Vulcan.Codeblock
        {
            private readonly Torvoza.Galtenix.Classes.LevelItem oLevelItem;

            internal ParentStrIdCodeblock(Torvoza.Galtenix.Classes.LevelItem oLevelItem) : base(1)
            {
                this.oLevelItem = oLevelItem;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                // The first block argument is the array element AScan is testing.
                __Usual oVal = Codeblock._BlockArg(a, 0);
                return (__Usual)(IVarGet(__Usual.ToObject(oVal), "StrId") == (__Usual)oLevelItem.ParentStrId);
            }
        }
    }
}
