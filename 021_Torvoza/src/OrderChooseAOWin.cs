/*
 * Shows an order's aggregated article occurrences in a check-box list, where each tick sets the
 * matching OrderOccurrenceAccumulatedToInclude.Include. Load takes the order's
 * OccurrencesToInclude as the rows, and the constructor lays out eleven columns from four parallel
 * arrays before building the list. Both the select-all path and the per-item change path read the
 * row's object from column 1 and copy the check state onto it. For the selected row, they also
 * send AGGREGATEDOCCURRENCECHANGED with that object to the owner so another pane can follow it.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vo.Library;
using Library;
using Languages;
using Domain;

using Order = Torvoza.Galtenix.Classes.Order;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
public class OrderChooseAOWin : PurchaseArticleOccurrenceWindow {


    public override void _SelectAll(bool l)
    {
        uint j;
        ListView oLV = oListView;
        // Without check boxes or columns there is nothing to tick, so select-all does nothing.
        if ((!oLV.CheckBoxes || oLV.ColumnCount == 0))
        {
            return;
        }

        j = (uint)oLV.ItemCount;
        ListViewItem oLVI;
        ListViewColumn oCol = ((ListViewColumn)__Usual.ToObject(oListView.GetColumn(1)));
        // Rows are 1-based, so a list of 3 items visits i = 1, 2, 3; an empty list gives j = 0 and
        // the loop body never runs.
        for (uint i = 1; i <= j; i = checked(i + 1))
        {
            oLVI = (ListViewItem)__Usual.ToObject(oLV.GetItemAttributes(i));
            if (!((oLVI).Empty()))
            {
                oLVI.Checked = l;
                OrderOccurrenceAccumulatedToInclude oItem = (OrderOccurrenceAccumulatedToInclude)__Usual.ToObject(oLVI.GetValue(oCol.NameSym));

                // Change check property
                oItem.Include = (bool)oLVI.Checked;

                if (((bool)oLVI.Selected))
                {
                    // Only the selected row is reported, so the owner follows the row the user is
                    // looking at, not every row changed here.
                    VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("AGGREGATEDOCCURRENCECHANGED"), Vulcan.__Usual.op_Implicit(oItem));
                }
                oLV.SetItemAttributes(oLVI);
            }

        }

    }

    /// <summary>
    /// Deleting through this pane has no effect.
    /// </summary>
    public override void Delete(params Vulcan.__Usual[] a)
    {
        return;
    }


    public OrderChooseAOWin(Vulcan.__Usual oOwner, Vulcan.__Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))
	{
        // Nine of the eleven columns read a property off the row's ITEM through a {2, #ITEM, name}
        // array; the last two, Quantity and QuantityOption, are plain field names. Entry i here
        // matches entry i of the names, widths and types arrays below, so adding a column means
        // adding to all four.
        aListViewColumFields = new Vulcan.__Array(new __Usual[] { new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "TenderArticleNumber" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "TenderArticleName" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "TenderArticleBimId" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "ModelNo" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "Name" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "ModelName" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "CurrencyCalculatedPrice" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "BudgetGroup" }), new Vulcan.__Array(new __Usual[] { 2, new __Symbol("ITEM"), "Responsibility" }), "Quantity", "QuantityOption" });
        // The unit price header carries the project's default currency in brackets after the price
        // label.
        aListViewColumNames = new Vulcan.__Array(new __Usual[] { Language.GetLang("LANG_ARTICLE_NO") + ":", Language.GetLang("LANG_NAME") + ":", Language.GetLang("LANG_BIM_ID") + ":", Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":", Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":", Language.GetLang("LANG_MODEL") + ":", Language.GetLang("LANG_UNIT_PRICE") + "(" + ((ProjectBase)this.oProject).AppData.DefaultCurrency + "):", Language.GetLang("LANG_BUDGETGROUP") + ":", Language.GetLang("LANG_RESPONSIBILITY") + ":", Language.GetLang("LANG_QUANTITY") + ":", Language.GetLang("LANG_OPTION") + ":" });
        aListViewColumWidth = new Vulcan.__Array(new __Usual[] { 12, 15, 12, 10, 10, 10, 12, 12, 8, 9, 9 });
        aListViewColumType = new Vulcan.__Array(new __Usual[] { "", "", "", "", "", "", "Price", "", "", "I", "I" });

        // Check boxes and their value field are set up before BuildListView so the list is built
        // with them.
        EnableCheckBoxes();
        cCheckBoxValueField = "Include";
        oListView.SetExStyle(512u, true);
        BuildListView();
	}

    public override Vulcan.__Usual ListViewItemChanged(params __Usual[] a)
    {
        __Usual sRetVal;
        __Usual oEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        base.ListViewItemChanged(oEvent);
        ListViewItem oLVI = ((ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem")));
        ListViewColumn oCol = ((ListViewColumn)__Usual.ToObject(oListView.GetColumn(1)));
        // An empty item skips the update, and the method still returns NIL.
        if ((!((oLVI).Empty())))
        {
            OrderOccurrenceAccumulatedToInclude oItem = (OrderOccurrenceAccumulatedToInclude)__Usual.ToObject(oLVI.GetValue(oCol.NameSym));
            // Only a real change of the tick updates the object and notifies the owner, so events
            // that leave Checked as it was send nothing.
            if (((__Usual)oItem.Include != oLVI.Checked))
            {
                // Change check property
                oItem.Include = (bool)oLVI.Checked;

                if (((bool)oLVI.Selected))
                {
                    VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("AGGREGATEDOCCURRENCECHANGED"), Vulcan.__Usual.op_Implicit(oItem));
                }
            }
        }
        sRetVal = __Usual._NIL;
        return sRetVal;
    }



    public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem,
        System.Boolean lForceReload)
    {
        bool sRetVal;
        // Returns without reloading when the same object, compared by reference, is already loaded
        // and no reload is forced; callers that changed the order in place must pass true.
        if (((((this).oItem)).Empty() == false) && lForceReload == false && (object)(this).oItem == (object)(oItem) )
        {
            sRetVal = true;
            return sRetVal;
        }

        Library.Functions.ShowWaitCursor();

        this.oItem = oItem;

        // The cast fails for any DBItem that is not an Order.
        Order oOrder = (Order)oItem;
        // The rows come from the order's OccurrencesToInclude, whose objects get their Include set
        // by the ticks.
        this.aItems = oOrder.OccurrencesToInclude;

        this.Caption = (Vulcan.__Usual)(Language.GetLang("LANG_OCCURRENCES") + " - " + ((DBRecord)oItem).Name);

        RefreshListView();
        Library.Functions.ShowNormalCursor();

		sRetVal = true;
        return sRetVal;
	}

}
