/*
 * Links the consignation split view's panes: selecting a level item passes it on as the Order of
 * the equipment pane before loading, and getting focus hands focus on to the article window.
 */
using Vo.ProjectLibrary;
using Vulcan.VO;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;

public class ConsignationOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
{
	public ConsignationOccurrenceSplitWindow(params Vulcan.__Usual[] args) : base(args) { }


    [ClipperCallingConvention(new string[] { "oFocusChangeEvent" })]
    public override __Usual FocusChange(params __Usual[] a)
    {
        __Usual r;
        __Usual oFocusChangeEvent = default(__Usual);
        if (a != null && a.Length > 0)
            oFocusChangeEvent = a[0];
        // The base handler runs first; focus moves only if the event reports GotFocus and an
        // article window exists.
        base.FocusChange(oFocusChangeEvent);
        if (
            !VulcanRTFuncs.Functions.Empty(oFocusChangeEvent) &&
            (bool)
            VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(oFocusChangeEvent), "GotFocus") &&
            !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oArticleWin)))
            oArticleWin.SetFocus();
        r = __Usual._NIL;
        return r;
    }

    public override bool Load(Torvoza.Galtenix.Classes.LevelItem oLI, bool lForceReload)
    {
        // Order must be set before base.Load, because loading fills the equipment pane through
        // GetOccurrenceObjectsFromItem, which reads Order.
        var oOccurWin = (ConsignationEquipmentWindow)(object)this.oOccurrenceWin;
        oOccurWin.Order = __Usual.op_Implicit((object)oLI);
        return base.Load(oLI, lForceReload);
    }
}
