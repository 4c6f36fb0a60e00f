/*
 * Lists the occurrences inside one aggregated article and copies each row's tick onto its
 * OrderOccurrenceToInclude.Include. GetOccurrenceObjectsFromItem gives the rows from the item the
 * pane is loaded with, and ListViewItemChanged keeps the flags in step after the base has handled
 * the event.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

using Frontend.Controls.WPF;
using Torvoza.Galtenix.Classes;
using Library;
using Vo.Library;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;

public class OrderChooseOIRWin : PurchaseOccurrenceInRoomWindow {
	public OrderChooseOIRWin(params Vulcan.__Usual[] args) : base(args) { }


    public override void Delete(params Vulcan.__Usual[] a)
    {
        return;
    }

    public override Vulcan.__Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        Vulcan.__Array xRetValue;
        // The loaded item must be an OrderOccurrenceAccumulatedToInclude; its Occurrences array
        // becomes the rows, and any other type throws here.
        OrderOccurrenceAccumulatedToInclude pOaa = (OrderOccurrenceAccumulatedToInclude)(object)(oItem);

        xRetValue = pOaa.Occurrences;
        return xRetValue;
    }

    public override Vulcan.__Usual ListViewItemChanged(params __Usual[] a)
    {
        Vulcan.__Usual xRetValue;
		
		__Usual oEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
		
		ListViewItem oLVI;
		OrderOccurrenceToInclude oItem;
		Vulcan.__Usual aPrev;
		ListViewColumn oCol = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(1));

		aPrev = base.ListViewItemChanged(oEvent);

        oLVI = ((ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem")));
        if ((!((oLVI).Empty())))
        {
            // Unlike the article pane, the flag is set on every change event, whether the tick
            // changed or not, and the owner is not notified.
            oItem = (OrderOccurrenceToInclude)__Usual.ToObject(oLVI.GetValue(oCol.NameSym));

            // Change check property
            oItem.Include = (bool)oLVI.Checked;
        }

        xRetValue = aPrev;
        return xRetValue;
    }
}
