/*
 * Builds a field tree that stops one level higher than FieldTreeWindow: each group element with at
 * least one included field becomes a single node under its flag, and that node's value is the
 * group element itself. The constructor turns SkipGuiFields off, so GUI fields count toward that
 * test. It passes no by-type argument, so no BYNAME branch is built.
 */
using System.Collections.Generic;
using Domain.DynGui;
using Vulcan;

namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GroupElementTreeWindow : FieldTreeWindow
    {
        public override void _BuildGroupElement(GroupElementCache oGEC)
        {
            Vulcan.VO.TreeViewItem oTreeViewItem;
            __Symbol symFlagItem;
            IList<FieldCache> aFields;
            FlagCache oFlag;
            GroupCache oGC;
            bool lIncludedField = false;

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oGEC)))
            {
                return;
            }

            oGC = oGEC.Group;
            oFlag = oGC.Flag;
            aFields = oGEC.Fields;

            // The scan stops at the first included field, and an element with no fields gets no
            // node.
            foreach (FieldCache oFiC in aFields)
            {
                if (base.IncludeThisField(oFiC))
                {
                    lIncludedField = true;
                    break;
                }
            }
            if (lIncludedField)
            {
                oTreeViewItem = new Vulcan.VO.TreeViewItem();
                symFlagItem = VulcanRTFuncs.Functions.String2Symbol(oFlag.FlagNo);
                oTreeViewItem.NameSym = VulcanRTFuncs.Functions.String2Symbol(oFlag.FlagNo + oGC.GroupNo + oGEC.GroupElementNo);
                oTreeViewItem.Bold = false;
                oTreeViewItem.Value = __Usual.op_Implicit(oGEC);
                // The labels are joined with " - " only when both are non-empty: "Motor" and
                // "Front" give "Motor - Front", while "" and "Front" give "Front".
                oTreeViewItem.TextValue = oGC.Label + (!VulcanRTFuncs.Functions.Empty(oGC.Label) && !VulcanRTFuncs.Functions.Empty(oGEC.Label) ? " - " : "") +
                                          oGEC.Label;
                oTreeViewItem.ImageIndex = 1;
                oTreeViewItem.SelectedImageIndex = 1;
                oTreeViewItem.StateImageIndex = 3;
                this.oTreeView.AddItem(symFlagItem, (__Usual)oTreeViewItem);
            }
        }

        public GroupElementTreeWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Vulcan.VO.Point oPoint, Vulcan.VO.Dimension oDimension, WindowCache oCache)
            : base(oOwner, oProject, oPoint, oDimension, oCache)
        {
            // This is set right after the base constructor, which builds nothing, so it is in
            // effect before any BuildTreeView call.
            base.SkipGuiFields = false;
        }
    }
}
