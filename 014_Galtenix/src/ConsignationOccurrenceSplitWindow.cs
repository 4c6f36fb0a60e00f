/*
 * Pairs a consignation article pane with a ConsignationEquipmentWindow for the loaded level item.
 * Load stores that item as the equipment window's Order before the base load runs. Focus that the
 * split window gains is passed on to the article pane.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vo;
using Vo.ProjectLibrary;
using Vulcan.VO;


[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class ConsignationOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
{
    /// <summary>
    /// VO's Init (owner, project, equipment list type): the order's consignation articles of that list over their
    /// equipment.
    /// </summary>
    public ConsignationOccurrenceSplitWindow(params Vulcan.__Usual[] args) : base(args)
    {
        // args[1] goes to both panes, and args[2] is cast to the equipment list type, so at least
        // three arguments are required.
        _SetPanes(new Torvoza.Galtenix.Gui.Windows.ConsignationArticleWindow(__Usual.op_Implicit(this), args[1], (Domain.EquipmentListType)__Usual.ToObject(args[2])),
            new ConsignationEquipmentWindow(__Usual.op_Implicit(this), args[1]));
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] {"oFocusChangeEvent"})]
    public override Vulcan.__Usual FocusChange(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oFocusChangeEvent = default(Vulcan.__Usual);
        if (a != null && a.Length > 0)
        {
            oFocusChangeEvent = a[0];
        }
        base.FocusChange(new Vulcan.__Usual[] { oFocusChangeEvent });
        // Focus moves to the article pane only on a gain-focus event, and only when that pane
        // exists.
        if (!VulcanRTFuncs.Functions.Empty(oFocusChangeEvent)
            && (bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oFocusChangeEvent), "GotFocus")
            && !VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oArticleWin))
        {
            ((PurchaseOccurrenceWindow) oArticleWin).SetFocus();
        }
        return Vulcan.__Usual._NIL;
    }

    public override bool Load(Torvoza.Galtenix.Classes.LevelItem oLI, bool lForceReload)
    {
        bool fRes;
        // The cast assumes the occurrence pane is the ConsignationEquipmentWindow set up in the
        // constructor.
        ConsignationEquipmentWindow oCEW = (ConsignationEquipmentWindow)(object)this.oOccurrenceWin;
        // Order must be set before base.Load, because GetOccurrenceObjectsFromItem returns nothing
        // while Order is empty.
        oCEW.Order = __Usual.op_Implicit(oLI);
        fRes = base.Load(oLI, lForceReload);

        return fRes;

    }
}
