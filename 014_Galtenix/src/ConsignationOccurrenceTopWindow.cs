using System.Windows.Forms;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vodrofus = Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Galtenix;
using galteNix;
using VulcanRTFuncs;
using VulcanVOSystemClasses;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ConsignationOccurrenceTopWindow : DialogWindow
{

    protected Torvoza.Galtenix.Classes.Project oProject = null;
    protected ConsignationArticleWindow oArticleWin = null;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void EditAll(params __Usual[] a)
    {
        // Rights above 1 count as limited, so the dialog is never opened for them.
        if ((int)oProject.User.ConsignationRights > 1)
        {
            return;
        }
        
        if (!(VulcanRTFuncs.Functions.Empty(new __Usual(oArticleWin.Order))))
        {
            ConsignationEquipmentDetailDialog oDialog = new ConsignationEquipmentDetailDialog(this, oProject);
            // All the equipment of the order goes in as one accumulated item, so the dialog edits
            // the combined equipment rather than single records.
            oDialog.LoadMultiple(new __Array(new __Usual[] { new __Usual(new ConsignationOrderLevelEquipmentAccumulated(__Usual._NIL, oArticleWin.Order, oProject)) }));
            oDialog.Show(3);
            if (oDialog.Result == 1)
            {
                oArticleWin.Refresh();
            }
        }
        return;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oRE" })]
    public override __Usual Resize(params __Usual[] a)
    {
        __Usual oRE = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oRE = a[0];
        }
        // The base resize runs before the empty check, so even an empty event still reaches the
        // base class.
        base.Resize(oRE);
        if (VulcanRTFuncs.Functions.Empty(oRE))
        {
            return __Usual._NIL;
        }
        if ((VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "Height") > 30))
        {
            __Usual uWidth = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "Width");
            // Keeps the pane 26 pixels high and 30 wider than the owner's canvas, e.g. a canvas
            // 800 wide gives a pane of 830 by 26; only done once the canvas is taller than 30.
            VulcanRTFuncs.Functions.__InternalSend(this.Owner, "SetPaneSize", new __Usual[] { new __Usual(new Vulcan.VO.Dimension(uWidth + 30, 26)), 1 });
        }
        return __Usual._NIL;
    }
}
