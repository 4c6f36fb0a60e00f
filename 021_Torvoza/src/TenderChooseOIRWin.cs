/*
 * Lists the per-room purchase occurrences behind one accumulated purchase line as checkbox rows
 * and keeps that line in step with them. Rows come from the accumulated item's RoomOccurrences.
 * Ticking a row sets its Include. The swap command trades each selected row's quantity and option
 * quantity while moving the accumulated totals by the same amount. AccumulatedWin must be set
 * before a swap, since each swap also refreshes that window's record.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Runtime;
using Torvoza.Galtenix.SQL;
using Domain;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Languages;
using System.Windows.Forms.Integration;
using TenderOIRWin = Vo.ProjectLibrary.TenderOIRWin;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderChooseOIRWin : TenderOIRWin
{
    #region Protected Instance variables
    protected TenderChooseAOWin oAccumulatedWin;
    #endregion

    public virtual TenderChooseAOWin AccumulatedWin {
        set { oAccumulatedWin = value; }
    }


    [ClipperCallingConvention(new string[] { })]
    public override void SwapBuyOptionValues(params __Usual[] a)
    {
        __Array oAdArray;
        TenderOccurrenceForPurchaseAccumulated oAdItem;
        TenderOccurrenceForPurchase oItem;
        uint nEndFor;

        oAdArray = GetSelectedDBRecords();
        nEndFor = VulcanRTFuncs.Functions.ALen(oAdArray);
        // The counter runs from 1 up to the array length and reads element i-1; with nothing
        // selected the loop does not run.
        for (uint i = 1u; i <= nEndFor; i++)
        {
            oItem = (TenderOccurrenceForPurchase)__Usual.ToObject(oAdArray[(int)i - 1]);
            oAdItem = (TenderOccurrenceForPurchaseAccumulated)oItem.Item;
            // The accumulated line is adjusted before the swap because both formulas read this
            // row's old values. Example: a row with Quantity 3 and option 5, and an accumulated
            // line with Quantity 10 and option 20, gives an accumulated line of 12 and 18, and the
            // row then becomes 5 and 3. Each record's Quantity plus option total stays the same.
            oAdItem.Quantity = oAdItem.Quantity + oItem.QuantityOption - oItem.Quantity;
            oAdItem.QuantityOption = oAdItem.QuantityOption - oItem.QuantityOption + oItem.Quantity;
            var temp = oItem.QuantityOption;
            oItem.QuantityOption = oItem.Quantity;
            oItem.Quantity = temp;
            _UpdateItem(oItem, new __Symbol("UPDATE"));
            oAccumulatedWin._UpdateItem(oAdItem, new __Symbol("UPDATE"));
        }
    }

    [ClipperCallingConvention(new string[] { })]    
    public override void Delete(params __Usual[] a) {

    }

    public override void DoOpen(DBRecord oItem) {

    }

    public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        __Array aOccurrences = default(__Array);
        TenderOccurrenceForPurchaseAccumulated oAdItem;

        // The cast throws if the item is not an accumulated purchase line; its RoomOccurrences
        // array becomes the list's rows.
        oAdItem = ((TenderOccurrenceForPurchaseAccumulated)oItem);
        aOccurrences = oAdItem.RoomOccurrences;
        return aOccurrences;
    }

    public TenderChooseOIRWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject, __Usual.op_Implicit(oListType))
    {
        cCheckBoxValueField = "Include";
        oListView.SetExStyle(512u, (__Usual)true);
        EnableCheckBoxes();
        Vo.ProjectLibrary.ContextMenu oMenu;

        oMenu = new Vo.ProjectLibrary.ContextMenu(new __Array(new __Usual[] { 1241, 1242 }), oProject, 4, 1);
        oMenu.AddItem(Language.GetLang("LANG_SWAP_BUY_OPTION_VALUES"), new __Symbol("SWAPBUYOPTIONVALUES"), 1, true);
        oListView.ContextMenu = oMenu;
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]    
    public override __Usual ListViewItemChanged(params __Usual[] a)
    {
        __Usual uListViewItemChanged = default(__Usual);
        __Usual oEvent = a == null || a.Length == 0 ? __Usual._NIL : a[0];
        TenderOccurrenceForPurchase oItem;
        __Usual oListViewItem;
        Vulcan.VO.ListViewItem oItemChanged;
        ListViewColumn oColumn;

        // Column 1's name symbol is the key under which each list item holds its occurrence
        // record.
        oColumn = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(1));
        uListViewItemChanged = base.ListViewItemChanged(oEvent);
        oListViewItem = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem");
        if (!(VulcanRTFuncs.Functions.Empty(oListViewItem)))
        {
            oItemChanged = (Vulcan.VO.ListViewItem)__Usual.ToObject(oListViewItem);
            oItem = (TenderOccurrenceForPurchase)__Usual.ToObject(oItemChanged.GetValue(oColumn.NameSym));
            // The Include field is written only when the event carries a list item, and it takes
            // that item's tick state.
            oItem.Include = oItemChanged.Checked;
        }
        return uListViewItemChanged;
    }
}
