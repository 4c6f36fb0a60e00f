/*
 * Limits the tender group tree picker so that OK is usable only for a tender group of Type 2. That
 * group is remembered in oTGI.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SupplierTenderGroupTreeDialog : TenderGroupTreeDialog
{
    public override void LevelItemChanged([In] Torvoza.Galtenix.Classes.LevelItem oLVI, [In] TreeViewItem oOldTVI, [In] TreeViewItem oNewTVI)
    {
        Torvoza.Galtenix.Classes.TenderGroup tenderGroup;
        // While the tree view has style 256, the OK button keeps whatever state it already had.
        if ((bool)oTreeWindow.TreeView.HasStyle(256))
        {
            return;
        }
        if (Functions.IsInstanceOf((object)oLVI, "TENDERGROUP"))
        {
            tenderGroup = (Torvoza.Galtenix.Classes.TenderGroup)(object)oLVI;
            if (tenderGroup.Type == 2)
            {
                oOkButton.Enable(new __Usual[0]);
                oTGI = tenderGroup;
                return;
            }
        }
        // Any other item disables OK. oTGI still holds the last group that was accepted.
        oOkButton.Disable(new __Usual[0]);
    }
}
