/*
 * Shows the flags, group elements and fields of a window cache as a tree, with an optional second
 * branch that gathers fields by label. BuildTreeView drives the build: _BuildRoot clears the tree
 * and adds the root node, plus a "BYNAME" node when lBuildByType is true. Each flag that passes
 * the optional oDynamicCacheFilter goes to _BuildFlag, which adds the flag node and hands each
 * accepted group element to _BuildGroupElement. That method adds one node per field, and
 * IncludeThisField, driven by SkipGuiFields, decides which fields qualify. Double-clicks and
 * selection changes are passed on to the owner window.
 */
using System.Collections.Generic;
using Domain.DynGui;
using Vulcan;

namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class FieldTreeWindow : Vo.Library.TreeWindow
    {
        protected Torvoza.Galtenix.Classes.Project oProject;
        protected WindowCache oCache;
        /// <summary>
        /// Held as a __Usual and cast to bool wherever it is read; the constructor turns a NIL
        /// argument into false so that the cast always sees a logical value.
        /// </summary>
        protected __Usual lBuildByType;
        /// <summary>
        /// May be null, in which case every flag and group element is built.
        /// </summary>
        protected DynamicCacheFilter oDynamicCacheFilter;
        /// <summary>
        /// Starts false, so selection changes are not forwarded to the owner until
        /// NotifySelectionChanged is set to true.
        /// </summary>
        protected bool lNotifySelectionChanged;
        /// <summary>
        /// The constructor leaves this false, so GUI fields are shown until SkipGuiFields is set to
        /// true.
        /// </summary>
        private bool lSkipGuiFields;

        /// <summary>
        /// VO's Init, lost in the decompiled copies, from its callers: the tree of the fields of a
        /// window cache (the article, occurrence, room, Midafen ... caches), optionally also grouped
        /// by field label (lBuildByType) and narrowed by a cache filter. The subclasses fill it.
        /// </summary>
        public FieldTreeWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Vulcan.VO.Point oPoint, Vulcan.VO.Dimension oDimension,
            WindowCache oCache, __Usual lBuildByType = default(__Usual), DynamicCacheFilter oDynamicCacheFilter = null)
            : base(__Usual.op_Implicit(oOwner), __Usual.op_Implicit(oPoint), __Usual.op_Implicit(oDimension))
        {
            // The constructor only stores its arguments and does not build the tree; BuildTreeView
            // has to be called afterwards, as MidafenFieldTreeWindow does at the end of its own
            // constructor.
            this.oProject = oProject;
            this.oCache = oCache;
            this.lBuildByType = VulcanRTFuncs.Functions.IsNil(lBuildByType) ? (__Usual)false : lBuildByType;
            this.oDynamicCacheFilter = oDynamicCacheFilter;
        }

        public virtual void _BuildGroupElement(GroupElementCache oGEC)
        {
            Vulcan.VO.TreeViewItem oTreeViewItem, oLabelItem;
            __Symbol symItemName, symFlagItem, symWGItem;
            IList<FieldCache> aFields;
            FlagCache oFlag;
            GroupCache oGC;
            string cTextValue = "";

            // A null or empty group element adds nothing to the tree.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oGEC)))
            {
                return;
            }

            oGC = oGEC.Group;
            oFlag = oGC.Flag;
            aFields = oGEC.Fields;
            // Each accepted field is added under the node named by its flag number, so fields sit
            // directly under their flag, with no group or element level between them.
            foreach (FieldCache oFiC in aFields)
            {
                if (this.IncludeThisField(oFiC))
                {
                    oTreeViewItem = new Vulcan.VO.TreeViewItem();
                    symFlagItem = VulcanRTFuncs.Functions.String2Symbol(oFlag.FlagNo);
                    // The node name joins the flag, group, element and field numbers; for flag
                    // "10", group 2, element 1 and field 5 this gives the symbol for "10215".
                    oTreeViewItem.NameSym = VulcanRTFuncs.Functions.String2Symbol(oFlag.FlagNo + oGC.GroupNo + oGEC.GroupElementNo + oFiC.FieldNo);
                    oTreeViewItem.Bold = false;
                    oTreeViewItem.Value = __Usual.op_Implicit(oFiC);
                    oTreeViewItem.TextValue = oFiC.FieldGroupName;
                    oTreeViewItem.ImageIndex = 1;
                    oTreeViewItem.SelectedImageIndex = 1;
                    oTreeViewItem.StateImageIndex = 3;
                    this.oTreeView.AddItem(symFlagItem, (__Usual)oTreeViewItem);

                    if ((bool)this.lBuildByType)
                    {
                        cTextValue = oFiC.LabelWithPostfix;
                        symWGItem = VulcanRTFuncs.Functions.String2Symbol(cTextValue);
                        // Looks for an existing label node by the symbol of the label text; the
                        // first field with a given label creates that node under BYNAME.
                        oLabelItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(this.oTreeView.GetItemAttributes(symWGItem));
                        if (!VulcanRTFuncs.Functions.Empty((__Usual)oLabelItem))
                        {
                            // Later fields that share the label are only appended to the label
                            // node's Value array, and no extra tree node is added for them.
                            VulcanRTFuncs.Functions.AAdd((__Array)oLabelItem.Value, (__Usual)oTreeViewItem);
                        }
                        else
                        {
                            oLabelItem = new Vulcan.VO.TreeViewItem();
                            symItemName = new __Symbol("BYNAME");
                            oLabelItem.NameSym = symWGItem;
                            oLabelItem.Bold = false;
                            // The label node's Value starts as a one-element array holding this
                            // field's node, and later fields with the same label extend that
                            // array.
                            oLabelItem.Value = (__Usual)new __Array(new __Usual[] { (__Usual)oTreeViewItem });
                            oLabelItem.TextValue = cTextValue;
                            oLabelItem.ImageIndex = 1;
                            oLabelItem.SelectedImageIndex = 1;
                            oLabelItem.StateImageIndex = 3;

                            this.oTreeView.AddItem(symItemName, (__Usual)oLabelItem);
                        }
                    }
                }
            }
        }

        public virtual void BuildTreeView()
        {
            IList<FlagCache> aFlags;
            // "NULL" is passed to _BuildRoot as the root item's name; flags are then added under
            // that name, and the same node is expanded at the end.
            __Symbol symParent = new __Symbol("NULL");

            // If the cache is empty, _BuildRoot has already shown a message, and nothing further
            // is built.
            if (!this._BuildRoot(symParent))
            {
                return;
            }

            aFlags = this.oCache.Flags;
            foreach (FlagCache oFC in aFlags)
            {
                // An empty filter lets every flag through; otherwise Include decides for each
                // flag.
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oDynamicCacheFilter)) &&
                    !this.oDynamicCacheFilter.Include(oFC))
                {
                    continue;
                }
                this._BuildFlag(oFC, symParent);
            }

            this.oTreeView.Expand(symParent);
        }

        public virtual bool SkipGuiFields
        {
            set
            {
                this.lSkipGuiFields = value;
            }
        }

        public virtual void _BuildFlag(FlagCache oFC, __Symbol symParentItem)
        {
            Vulcan.VO.TreeViewItem oTreeViewItem;

            oTreeViewItem = new Vulcan.VO.TreeViewItem();
            oTreeViewItem.Bold = true;
            oTreeViewItem.NameSym = VulcanRTFuncs.Functions.String2Symbol(oFC.FlagNo);
            // The flag node's name and Value are both the flag number, and _BuildGroupElement uses
            // that same number as the parent symbol for the nodes it adds.
            oTreeViewItem.Value = oFC.FlagNo;
            oTreeViewItem.TextValue = oFC.Name;
            oTreeViewItem.ImageIndex = 1;
            oTreeViewItem.SelectedImageIndex = 1;
            oTreeViewItem.StateImageIndex = 3;
            this.oTreeView.AddItem(symParentItem, (__Usual)oTreeViewItem);

            foreach (GroupCache oGC in oFC.Groups)
            {
                foreach (GroupElementCache oGE in oGC.GroupElements)
                {
                    // A flag that passed the filter does not guarantee its elements will: the
                    // filter is asked again for each group element.
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oDynamicCacheFilter)) &&
                        !this.oDynamicCacheFilter.Include(oGE))
                    {
                        continue;
                    }
                    this._BuildGroupElement(oGE);
                }
            }
        }

        public virtual bool _BuildRoot(__Symbol symName)
        {
            Vulcan.VO.TreeViewItem oTreeViewItem;
            __Symbol symParent = new __Symbol("ROOT");

            // This check runs before DeleteAll, so an empty cache shows an error box owned by this
            // window, returns false and leaves the existing tree untouched.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oCache)))
            {
                global::Library.Functions.ErrorMsgBox("Ingen spesifikasjon", "Det er ingen data for denne spesifikasjonsbegrenningen." + "\r\n" +
                                                      "Dette kan være fordi du ikke har rettigheter til denne delen", (Vulcan.VO.Window)this);
                return false;
            }

            // Remove all treeviews
            if (this.oTreeView.ItemCount > 0)
            {
                // Clearing first lets BuildTreeView be called again to rebuild the tree without
                // duplicating nodes.
                this.oTreeView.DeleteAll();
            }

            oTreeViewItem = new Vulcan.VO.TreeViewItem();
            symParent = new __Symbol("ROOT");

            // The root is named by the caller's symbol ("NULL" from BuildTreeView) and placed
            // under ROOT, with the cache name as its value.
            oTreeViewItem.NameSym = symName;
            oTreeViewItem.Value = this.oCache.Name;
            oTreeViewItem.ImageIndex = 0;
            oTreeViewItem.StateImageIndex = 0;
            oTreeViewItem.SelectedImageIndex = 0;

            this.oTreeView.AddItem(symParent, (__Usual)oTreeViewItem);
            // In by-type mode a sibling BYNAME node is added under ROOT; _BuildGroupElement hangs
            // its label nodes under it.
            if ((bool)this.lBuildByType)
            {
                oTreeViewItem = new Vulcan.VO.TreeViewItem();
                symParent = new __Symbol("ROOT");

                oTreeViewItem.NameSym = new __Symbol("BYNAME");
                oTreeViewItem.Value = "Type/Navn";
                oTreeViewItem.ImageIndex = 0;
                oTreeViewItem.StateImageIndex = 0;
                oTreeViewItem.SelectedImageIndex = 0;

                this.oTreeView.AddItem(symParent, (__Usual)oTreeViewItem);
            }
            return true;
        }

        public virtual bool IncludeThisField(FieldCache oFiC)
        {
            // A field is hidden only when skipping is switched on and the field is a GUI field;
            // either condition alone keeps it.
            if (this.lSkipGuiFields && oFiC.IsGui)
            {
                return false;
            }
            return true;
        }

        private void Init(Torvoza.Galtenix.Classes.Project oProject, Vulcan.VO.Point oPoint, Vulcan.VO.Dimension oDimension, WindowCache oCache, bool lBuildByType, DynamicCacheFilter oDynamicCacheFilter)
        {
            this.oProject = oProject;
            this.oCache = oCache;
            this.lBuildByType = lBuildByType;
            this.oDynamicCacheFilter = oDynamicCacheFilter;
            this.lSkipGuiFields = true;
        }

        public virtual bool NotifySelectionChanged
        {
            set
            {
                this.lNotifySelectionChanged = value;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] args)
        {
            // Sends ChooseField1 to the owner with no arguments, whichever node was
            // double-clicked, and returns NIL.
            VulcanRTFuncs.Functions.__InternalSend(this.Owner, "ChooseField1", new __Usual[0]);

            return __Usual._NIL;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual TreeViewSelectionChanged(params __Usual[] args)
        {
            // Only the first argument is used; when args is null or empty, oE stays NIL and is
            // still passed on.
            __Usual oE = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oE = args[0];
            }

            // The base handler runs before the owner is notified.
            base.TreeViewSelectionChanged(oE);

            if (this.lNotifySelectionChanged)
            {
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("TREEVIEWSELECTIONCHANGED"), oE);
            }

            return __Usual._NIL;
        }
    }
}
