/*
 * Top pane of the consignation occurrence view: it opens a bulk equipment editor for the current
 * order and keeps its owner's pane at a fixed height. EditAll needs ConsignationRights of 1 or
 * less and an order on the article window. It loads the dialog with one accumulated object for the
 * whole order and refreshes the article window only when the dialog returns 1. Resize runs the
 * base handling first and then, if the owner's canvas is more than 30 high, sets the pane size
 * late-bound.
 */
using System.Linq;
using Vo.ProjectLibrary;
using Vulcan.VO;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;
using ConsignationArticleWindow = Torvoza.Galtenix.Gui.Windows.ConsignationArticleWindow;

public class ConsignationOccurrenceTopWindow : Vulcan.VO.DialogWindow
{
    protected Torvoza.Galtenix.Classes.Project oProject = null;
    protected ConsignationArticleWindow oArticleWin = null;

    [ClipperCallingConvention(new string[] { })]
    public virtual void EditAll(params __Usual[] a)
    {
        ConsignationEquipmentDetailDialog oEQD;
        if ((int)oProject.User.ConsignationRights <= 1 &&
            !VulcanRTFuncs.Functions.Empty(
            __Usual.op_Implicit((object)this.oArticleWin.Order)))
        {
            oEQD = new ConsignationEquipmentDetailDialog(
                __Usual.op_Implicit((object)this),
                __Usual.op_Implicit((object)this.oProject));
            // The dialog receives a single accumulated object for the whole order rather than the
            // individual records.
            oEQD.LoadMultiple(new __Array(
                new __Usual[1]{__Usual.op_Implicit((object)
                new Torvoza.Galtenix.Classes.ConsignationOrderLevelEquipmentAccumulated(
                __Usual._NIL,
                __Usual.op_Implicit((object)this.oArticleWin.Order),
                __Usual.op_Implicit((object)oProject)))}));
            oEQD.Show((__Usual)3);
            if ((__Usual)oEQD.Result == (__Usual)1)
                this.oArticleWin.Refresh();
        }
    }

    [ClipperCallingConvention(new string[] { "oRE" })]
    public override __Usual Resize(params __Usual[] a)
    {
        __Usual r;
        __Usual oRE = default(__Usual);
        if (a != null && a.Length > 0)
            oRE = a[0];
        base.Resize(oRE);
        if (VulcanRTFuncs.Functions.Empty(oRE))
            r = __Usual._NIL;
        else
        {
            // The width is the canvas width plus 30 and the height is fixed at 26; for example, a
            // 400×200 canvas gives Dimension(430, 26). A canvas 30 or less high is left unchanged.
            if (VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(
                VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(this.Owner),
                "CanvasArea")), "Height") > (__Usual) 30)
                VulcanRTFuncs.Functions.__InternalSend(this.Owner,
                    "SetPaneSize",
                    __Usual.op_Implicit((object)new Dimension(
                        VulcanRTFuncs.Functions.IVarGet(
                        (object)__Usual.ToObject(
                        VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(this.Owner),
                        "CanvasArea")),
                        "Width") + (__Usual) 30, (__Usual) 26)),
                    (__Usual) 1);
            r = __Usual._NIL;
        }
        return r;
    }
}
