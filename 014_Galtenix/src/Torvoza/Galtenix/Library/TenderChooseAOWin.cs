/*
 * Shows a tender's occurrences to purchase as a checkbox list whose ticks write each row's Include
 * flag. When the selected row's tick changes, the owner is sent AGGREGATEDOCCURRENCECHANGED, which
 * TenderChooseOccurrencsDialog answers by reloading its rooms pane. Load rebinds the list to a
 * tender's OccurrencesToPurchase. Delete does nothing, so rows cannot be removed here.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Vo;
using Vo.Library;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;




namespace Torvoza.Galtenix.Library
{
    public class TenderChooseAOWin : PurchaseArticleOccurrenceWindow
    {
        #region Overrides



        [ClipperCallingConvention("oEvent")]
        public override __Usual ListViewItemChanged(params Vulcan.__Usual[] a)
        {
            __Usual retVal;
            __Usual oEvent = a != null && a.Length >= 1 ? a[0] : default(__Usual);

            base.ListViewItemChanged(oEvent);
            // The event's ListViewItem is the changed row; when it is empty the block below is
            // skipped.
            ListViewItem oL = (ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem"));
            // Column 1 is read only for its NameSym, the key under which each row holds its
            // occurrence object.
            ListViewColumn oColumn = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(1));
            if (!VulcanRTFuncs.Functions.Empty(oL))
            {
                TenderOccurrenceForPurchaseAccumulated oO = (TenderOccurrenceForPurchaseAccumulated)__Usual.ToObject(oL.GetValue(oColumn.NameSym));
                // Comparing first means an event that leaves the tick as it was neither rewrites
                // Include nor notifies the owner.
                if (oO.Include != oL.Checked)
                {
                    oO.Include = oL.Checked;
                    // Only a change on the selected row is sent to the owner; ticking an
                    // unselected row updates its flag alone.
                    if (oL.Selected)
                        VulcanRTFuncs.Functions.Send(this.Owner, ((__Usual)(Vulcan.__Symbol)"AGGREGATEDOCCURRENCECHANGED"), Vulcan.__Usual.op_Implicit(oO));
                }
            }

            retVal = __Usual._NIL;
            return retVal;
        }

        /// <summary>
        /// Overridden with an empty body, so base Delete is never reached from this list.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params Vulcan.__Usual[] a)
        {
        }

        public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload)
        {
            // Same early return as elsewhere: the same tender object with no forced reload keeps
            // the current rows.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oItem)) && !lForceReload && this.oItem == oItem)
                return true;

            this.Pointer = new Pointer(5);
            this.oItem = oItem;
            // The parameter is typed DBItem but cast to Tender, so only a Tender may be passed.
            Tender oT = (Tender)oItem;
            // OccurrencesToPurchase is read afresh on each load that is not skipped, which is how
            // the owner, priority and room filters the dialog sets on the tender reach the list.
            aItems = oT.OccurrencesToPurchase;
            // The caption carries the tender's name after the occurrences label.
            this.Caption = (__Usual)(Language.Language.GetLang("LANG_OCCURRENCES") + " - " + oItem.Name);
            this.RefreshListView();
            // Replaces the pointer set before the reload, so that pointer shows only while the
            // list is rebuilt.
            this.Pointer = new Pointer(6);
            return true;
        }

        #endregion
        #region Constructors

        public TenderChooseAOWin(__Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType)
            : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, __Usual.op_Implicit(oListType))
        {
            // Unlike TenderAOWin, BudgetGroup and Responsibility are read through the row's ITEM
            // here, not from the row itself.
            aListViewColumFields = new __Array(new __Usual[] { new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"ArticleNumber") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"Name") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"_BimId") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"Price") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"BudgetGroup") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"Responsibility") }), ((__Usual)"Quantity"), ((__Usual)"QuantityOption") });
            aListViewColumNames = new __Array(new __Usual[] { ((__Usual)(Language.Language.GetLang("LANG_ARTICLE_NO") + ":")), ((__Usual)(Language.Language.GetLang("LANG_NAME") + ":")), ((__Usual)(Language.Language.GetLang("LANG_BIM_ID") + ":")), ((__Usual)(Language.Language.GetLang("LANG_BUDGET_PRICE") + ":")), ((__Usual)(Language.Language.GetLang("LANG_BUDGETGROUP") + ":")), ((__Usual)(Language.Language.GetLang("LANG_RESPONSIBILITY") + ":")), ((__Usual)(Language.Language.GetLang("LANG_QUANTITY") + ":")), ((__Usual)(Language.Language.GetLang("LANG_OPTION") + ":")) });
            aListViewColumWidth = new __Array(new __Usual[] { ((__Usual)12), ((__Usual)20), ((__Usual)8), ((__Usual)8), ((__Usual)8), ((__Usual)8), ((__Usual)6), ((__Usual)6) });
            aListViewColumType = new __Array(new __Usual[] { ((__Usual)""), ((__Usual)""), ((__Usual)""), ((__Usual)"Price"), ((__Usual)""), ((__Usual)""), ((__Usual)"I"), ((__Usual)"I") });
            EnableCheckBoxes();
            // Include is the row field tied to the checkboxes, the same flag ListViewItemChanged
            // keeps in step with the tick.
            cCheckBoxValueField = "Include";

            oListView.SetExStyle(512u, true);
            BuildListView();
        }



        #endregion
    }
}
