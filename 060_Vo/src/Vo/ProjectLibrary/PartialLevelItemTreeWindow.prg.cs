/*
 * A level-item tree that loads children lazily. When a newly added node reports members but has no
 * children, PostAdd bolds the node and its unbolded ancestors and gives it a placeholder
 * DummyLevelItem child. Expanding the node calls _BuildLazyLoadItems. So does selecting it while
 * lCreateChildrenOnSelect is set and Shift is up. That method removes the placeholder and builds
 * the real children through oItemFactory, passing the parent's ID as the extra parameter. While a
 * placeholder is present, _AddLevelItem skips further items for that parent.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class PartialLevelItemTreeWindow : LevelItemTreeWindow
    {
        public PartialLevelItemTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// When true, selecting a node builds its lazy children the same way expanding does.
        /// </summary>
        protected bool lCreateChildrenOnSelect;
        /// <summary>
        /// One factory is reused for every expansion; GetFactoryForExpandingItem overwrites its
        /// ExtraParams each time.
        /// </summary>
        protected LevelItemFactory oItemFactory;

        public override bool _AddLevelItem(LevelItem oLevelItem)
        {
            TreeViewItem oTVI;
            if (oTreeView == null)
            {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: empty treeview");
                return false;
            }
            if (oLevelItem == null)
            {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: unable to add empty levelitem");
                return false;
            }
            // The parent node is looked up by the item's ParentStrId turned into a symbol, and its
            // first child is taken.
            oTVI = (TreeViewItem)__Usual.ToObject(oTreeView.GetFirstChildItem((__Usual)VulcanRTFuncs.Functions.String2Symbol(oLevelItem.ParentStrId)));
            // A placeholder under the parent means its children are not loaded yet. The item is
            // skipped, but true is returned, so callers see success.
            if (oTVI != null && VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "DUMMYLEVELITEM"))
            {
                return true;
            }
            return base._AddLevelItem(oLevelItem);
        }

        public virtual void CreateDummyItem(LevelItem oParentLevel)
        {
            DummyLevelItem oNewChild;
            // The placeholder has ID -1 and the StrId DUMMY_CHILD_ followed by the parent's StrId;
            // for example, parent A12 gives DUMMY_CHILD_A12.
            oNewChild = new DummyLevelItem(-1, "DUMMY_CHILD_" + oParentLevel.StrId, oProject);
            oParentLevel.AppendChild(oNewChild);
            // ParentStrId is set before _AddLevelItem, which finds the parent node by it.
            oNewChild.ParentStrId = oParentLevel.StrId;
            _AddLevelItem(oNewChild);
        }

        // Routine CREATES CHILDREN AND SHOWS IT IN TREEVIEW
        public virtual void _BuildLazyLoadItems(TreeViewItem oTVI)
        {
            LevelItem oLevel;
            LevelItemFactory oFactory;
            TreeViewItem oDummyTVI;
            if (oTVI == null)
            {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: unable to build lazy items for empty level");
                return;
            }
            // Value must be a LevelItem; anything else is logged and left alone.
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "LEVELITEM"))
            {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: wrong class in value: ", oTVI.Value);
                return;
            }

            oLevel = (LevelItem)__Usual.ToObject(oTVI.Value);
            oDummyTVI = (TreeViewItem)__Usual.ToObject(oTreeView.GetFirstChildItem(oTVI.NameSym));
            // Children are built only while the first child is still the placeholder, so a node
            // whose children are already loaded is not rebuilt.
            if (oDummyTVI != null && VulcanRTFuncs.Functions.IsInstanceOfUsual(oDummyTVI.Value, "DUMMYLEVELITEM"))
            {
                // remove dummy
                oLevel.RemoveChild((LevelItem)__Usual.ToObject(oDummyTVI.Value));
                // The placeholder is removed from both the level item and the tree before
                // building; otherwise _AddLevelItem would still find it and skip every new child.
                oTreeView.DeleteItem((__Usual)oDummyTVI);
                oFactory = GetFactoryForExpandingItem((LevelItem)__Usual.ToObject(oTVI.Value));
                if (oFactory != null)
                {
                    // A failed build is only logged.
                    if (!_BuildLevelItems(oFactory))
                    {
                        global::Library.Functions.DebugOutput((__Usual)"ERROR: An error occurred when building items");
                    }
                }
                else
                {
                    global::Library.Functions.DebugOutput((__Usual)"ERROR: Unable to build items because of empty factory");
                }
            }
        }

        public virtual LevelItemFactory GetFactoryForExpandingItem(LevelItem oParentLevelItem)
        {
            // ExtraParams becomes a one-element array holding the parent's ID, for example {42}
            // when expanding the item with ID 42.
            oItemFactory.ExtraParams = new __Array(new __Usual[] { (__Usual)oParentLevelItem.ID });
            return oItemFactory;
        }

        [ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
        public override __Usual TreeViewSelectionChanged(params __Usual[] aArgs)
        {
            __Usual oTreeViewSelectionEvent = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                oTreeViewSelectionEvent = aArgs[0];
            }
            // Selection builds children only when the flag is set, the event is not empty and
            // Shift is up; 16 is the Win32 Shift key, and GetKeyState is negative while it is
            // held. The base handler runs in every case.
            if (lCreateChildrenOnSelect && !VulcanRTFuncs.Functions.Empty(oTreeViewSelectionEvent) && VulcanVOWin32APILibrary.Functions.GetKeyState(16) >= 0)
            {
                _BuildLazyLoadItems((TreeViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem")));
            }
            return base.TreeViewSelectionChanged(oTreeViewSelectionEvent);
        }

        public override void PostAdd(TreeViewItem oTVI)
        {
            TreeViewItem oParentTVI;
            LevelItem oLI;
            oLI = (LevelItem)__Usual.ToObject(oTVI.Value);
            // Only nodes with members but no loaded children get bold text and a placeholder. For
            // example, NoMembers 3 with no children qualifies, and NoMembers 0 does not.
            if (oLI.NoMembers > 0 && !oLI.HasChildren)
            {
                oTVI.Bold = (__Usual)true;
                CreateDummyItem(oLI);
                oParentTVI = (TreeViewItem)__Usual.ToObject(oTreeView.GetParentItem((__Usual)oTVI));
                // The walk up the parents stops at the root or at the first ancestor that is
                // already bold.
                while (oParentTVI != null && oParentTVI.Bold == (__Usual)false)
                {
                    oParentTVI.Bold = (__Usual)true;
                    oTreeView.SetItemAttributes((__Usual)oParentTVI);
                    oParentTVI = (TreeViewItem)__Usual.ToObject(oTreeView.GetParentItem((__Usual)oParentTVI));
                }
                oTreeView.SetItemAttributes((__Usual)oTVI);
            }
        }

        [ClipperCallingConvention(new string[] { "oTVIE" })]
        public override __Usual TreeViewItemExpanding(params __Usual[] aArgs)
        {
            TreeViewItem oTVI;
            __Usual oTVIE = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                oTVIE = aArgs[0];
            }
            // The base handler runs first; an empty event, or one without a TreeViewItem, stops
            // here.
            base.TreeViewItemExpanding(oTVIE);
            if (VulcanRTFuncs.Functions.Empty(oTVIE) || VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTVIE), "TreeViewItem")))
            {
                return __Usual._NIL;
            }
            oTVI = (TreeViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTVIE), "TreeViewItem"));
            // Only a node not yet marked Expanded is built, with the wait cursor shown meanwhile.
            if (!oTVI.Expanded)
            {
                global::Library.Functions.ShowWaitCursor();
                _BuildLazyLoadItems(oTVI);
                global::Library.Functions.ShowNormalCursor();
            }
            return __Usual._NIL;
        }
    }
}
