/*
 * Builds a field tree for the project's MidafenWindowCache as soon as it is constructed, picking
 * flags in its own way instead of through the base loop. When cOnlyFlagNo is set, only that one
 * flag is shown under the root. Otherwise the flags from GetFlagsWithPlacement("spec") are shown
 * together with the flags whose placement matches cPlacementType. Spec flags sit under a
 * "SPECFLAGS" heading when other flags are also shown, and directly under the root when they are
 * not. Flag selection here does not consult oDynamicCacheFilter.
 */
using System.Collections.Generic;
using Domain.DynGui;
using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Field tree built from the project's Midafen cache, narrowed to one flag or to flags matching a
    /// placement type.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class MidafenFieldTreeWindow : FieldTreeWindow
    {
        protected string cPlacementType = "";
        protected string cOnlyFlagNo = "";

        public MidafenFieldTreeWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Vulcan.VO.Point oPoint, Vulcan.VO.Dimension oDimension, string cPlacementType, string cOnlyFlagNo)
            : base(oOwner, oProject, oPoint, oDimension, oProject.MidafenWindowCache)
        {
            // These fields are set before BuildTreeView because it reads them; the base
            // constructor builds nothing.
            this.cPlacementType = cPlacementType;
            this.cOnlyFlagNo = cOnlyFlagNo;
            this.BuildTreeView();
        }

        public override void BuildTreeView()
        {
            FlagCache oFC;
            __Symbol symParent = new __Symbol("NULL");
            __Symbol symSpec = default(__Symbol);
            Vulcan.VO.TreeViewItem oTreeViewItem;
            __Array aFlag;
            int c;

            if (!this._BuildRoot(symParent))
            {
                return;
            }

            IList<FlagCache> aFlags;
            IList<FlagCache> aFlagsWPlacement = new List<FlagCache>();
            aFlag = new __Array(new __Usual[0]);
            // In one-flag mode aFlagsWPlacement stays empty, so neither spec flags nor the heading
            // are built.
            if (!VulcanRTFuncs.Functions.Empty(this.cOnlyFlagNo))
            {
                oFC = this.oCache.GetFlag(this.cOnlyFlagNo);
                // An unknown flag number only writes debug output, which leaves the tree with just
                // its root.
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFC)))
                {
                    global::Library.Functions.DebugOutput("ERROR: unable to get flag cache for flag: ", this.cOnlyFlagNo);
                }
                else
                {
                    VulcanRTFuncs.Functions.AAdd(aFlag, __Usual.op_Implicit(oFC));
                }
            }
            else
            {
                aFlagsWPlacement = this.oCache.GetFlagsWithPlacement("spec");
                // With "spec_only" the placement scan is skipped, so aFlag stays empty and the
                // spec flags go directly under the root.
                if (this.cPlacementType != "spec_only")
                {
                    aFlags = this.oCache.Flags;
                    foreach (FlagCache oFlagCache in aFlags)
                    {
                        // For "comp_or_sys" this takes flags placed as "component", "system" or
                        // "comp_and_sys"; for "component" it takes "component" and "comp_and_sys".
                        if (oFlagCache.Placement == this.cPlacementType
                            || oFlagCache.Placement == "comp_and_sys"
                            || this.cPlacementType == "comp_or_sys" && (oFlagCache.Placement == "component" || oFlagCache.Placement == "system"))
                        {
                            VulcanRTFuncs.Functions.AAdd(aFlag, __Usual.op_Implicit(oFlagCache));
                        }
                    }
                }
                // The heading is added only when other flags will also be shown; otherwise symSpec
                // points at the root.
                if (VulcanRTFuncs.Functions.ALen(aFlag) != 0)
                {
                    symSpec = new __Symbol("SPECFLAGS");
                    oTreeViewItem = new Vulcan.VO.TreeViewItem();
                    oTreeViewItem.Bold = true;
                    oTreeViewItem.NameSym = symSpec;
                    oTreeViewItem.Value = -2;
                    oTreeViewItem.TextValue = Languages.Language.GetLang("LANG_TECHNICAL_DATA");
                    oTreeViewItem.ImageIndex = 1;
                    oTreeViewItem.SelectedImageIndex = 1;
                    oTreeViewItem.StateImageIndex = 3;
                    this.oTreeView.AddItem(symParent, (__Usual)oTreeViewItem);
                }
                else
                {
                    symSpec = symParent;
                }
            }
            foreach (FlagCache oFlagCache in aFlagsWPlacement)
            {
                this._BuildFlag(oFlagCache, symSpec);
            }
            // The counter runs from 1 to the array length, and c - 1 turns it into the zero-based
            // index that __GetElement expects.
            for (c = 1; c <= (int)VulcanRTFuncs.Functions.ALen(aFlag); c++)
            {
                oFC = (FlagCache)__Usual.ToObject(aFlag.__GetElement(c - 1));
                this._BuildFlag(oFC, symParent);
            }
            this.oTreeView.Expand(symParent);
        }
    }
}
