/*
 * Shows a tender's purchase article occurrences and lets the user add more to them. AddMenuCommand
 * opens TenderChooseOccurrencsDialog modally on the window's tender. On OK it saves each returned
 * occurrence for purchase while a progress dialog counts them, then refreshes the list. Delete is
 * refused while the tender is locked, and the constructor fills four parallel column arrays before
 * BuildListView reads them.
 */
using System;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Vo;
using Vo.Library;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;




namespace Torvoza.Galtenix.Library
{
    public class TenderAOWin : PurchaseArticleOccurrenceWindow
    {
        #region Overrides

        [ClipperCallingConvention(new string[] { })]
        public virtual void AddMenuCommand(params Vulcan.__Usual[] a)
        {
            // oItem is cast to Tender without a check, so the window must hold a Tender before
            // this menu command runs.
            Tender oT = (Tender)oItem;
            TenderChooseOccurrencsDialog oD = new TenderChooseOccurrencsDialog(__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oT));
            // Show(3) is the modal show used here: the code below runs only once the dialog has
            // ended, and Result 1 is what its OK sets through EndDialog(1).
            oD.Show(3);
            if (oD.Result == (__Usual)1)
            {
                __Array aA = oD.Occurrences;
                // anz is the element count of the chosen occurrences; the loop runs 1-based and
                // reads each element at index-1, so an empty array saves nothing but still shows
                // and closes the progress dialog.
                uint index, anz = VulcanRTFuncs.Functions.ALen(aA);
                ProgressBarDialog oPBD = new ProgressBarDialog(__Usual.op_Implicit(this));
                // A range of 0..anz lets Position = index land on the end exactly at the last
                // item; with 3 occurrences the bar steps to 1, 2 and 3.
                oPBD.Range = new Vulcan.VO.Range(0, anz);
                oPBD.Caption = Language.Language.GetLang("LANG_ADDING");
                oPBD.Show(3);
               // Gives the application's event handling a turn before the save loop, so the
               // progress dialog just shown can appear.
               VulcanVOGUIClasses.Functions.ApplicationExec(1);
                for (index = 1; index <= anz; index++)
                {
                    // Each element is the row type the chooser list holds; its Item's name is
                    // shown before the save and the bar advances after it.
                    TenderOccurrenceForPurchaseAccumulated oAO = (TenderOccurrenceForPurchaseAccumulated)__Usual.ToObject(aA.__GetElement((int)index - 1));
                    oPBD.AppendProgress(oAO.Item.Name);
                    oAO.SaveForPurchase();
                    oPBD.Position = (int)index;
                }
                // Refresh runs once, after every save, and before the progress dialog is closed.
                Refresh();
                oPBD.EndDialog(1);
            }
            // Cleared on both OK and Cancel: the dialog's advanced room search writes RoomFilter
            // onto this same tender object, so without this the filter would outlive the dialog.
            oT.RoomFilter = null;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params Vulcan.__Usual[] a)
        {
            Tender oTender = (Tender)oItem;
            // A locked tender only gets an information box; base.Delete is reached only when
            // Locked is false.
            if (oTender.Locked)
                global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_TENDER_IS_LOCKED"), Language.Language.GetLang("LANG_TENDER_IS_LOCKED"), this);
            else
                base.Delete();
        }

        #endregion
        #region Constructors

        public TenderAOWin(__Usual oOwner, __Usual oProject,Domain.EquipmentListType oListType)
            : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, __Usual.op_Implicit(oListType))
        {
            {
                // Nested arrays carrying #ITEM and a field name address fields of the row's ITEM,
                // while plain strings name fields of the row itself; entry n here pairs with entry
                // n of the names, widths and types below, so a new column must be added to all
                // four.
                aListViewColumFields = new __Array(new __Usual[] { new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"ArticleNumber") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"Name") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"_BimId") }), new __Array(new __Usual[] { ((__Usual)2), ((__Usual)(Vulcan.__Symbol)"ITEM"), ((__Usual)"Price") }), ((__Usual)"BudgetGroup"), ((__Usual)"Responsibility"), ((__Usual)"Quantity"), ((__Usual)"QuantityOption") });
                aListViewColumNames = new __Array(new __Usual[] { ((__Usual)(Language.Language.GetLang("LANG_ARTICLE_NO") + ":")), ((__Usual)(Language.Language.GetLang("LANG_NAME") + ":")), ((__Usual)(Language.Language.GetLang("LANG_BIM_ID") + ":")), ((__Usual)(Language.Language.GetLang("LANG_BUDGET_PRICE") + ":")), ((__Usual)(Language.Language.GetLang("LANG_BUDGETGROUP") + ":")), ((__Usual)(Language.Language.GetLang("LANG_RESPONSIBILITY") + ":")), ((__Usual)(Language.Language.GetLang("LANG_QUANTITY") + ":")), ((__Usual)(Language.Language.GetLang("LANG_QUANTITY_OPTION") + ":")) });
                aListViewColumWidth = new __Array(new __Usual[] { ((__Usual)8), ((__Usual)20), ((__Usual)8), ((__Usual)10), ((__Usual)10), ((__Usual)8), ((__Usual)9), ((__Usual)9) });
                aListViewColumType = new __Array(new __Usual[] { ((__Usual)""), ((__Usual)""), ((__Usual)""), ((__Usual)"Price"), ((__Usual)""), ((__Usual)""), ((__Usual)"I"), ((__Usual)"I") });
                // Runs after all four arrays are assigned, since the columns are built from them.
                BuildListView();
            }
        }
        #endregion

       
    }
}
