/*
 * Shows an agreement's accumulated article occurrences as a checkbox list whose ticks mirror each
 * item's Include field, and tells the owner when a tick changes. The public lListUpdating flag is
 * raised around each programmatic refresh: select all, UpdateAllItems, selection change and Load.
 * While it is raised, ListViewItemChanged skips the Include sync for the events those refreshes
 * fire. AgreementChooseOIRWin reads the same flag to ignore its own item events during that time.
 * Load supplies the rows by setting aItems from the agreement before refreshing.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo;
using Languages;
using Torvoza.Galtenix.Classes;
using Library;
using System.ServiceModel;
using Vo.Library;
using Vo.ProjectLibrary;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;

namespace Vo
{
	public class AgreementChooseAOWin : PurchaseArticleOccurrenceWindow
	{
        /// <summary>
        /// True only while this window itself changes ticks or selection; public because the
        /// room-occurrence window checks it before acting on its own ticks.
        /// </summary>
        public bool lListUpdating;        
        #region Basic

        /// <summary>
        /// Wraps the base call in the updating flag, so item events raised while every row changes
        /// are not written back to Include.
        /// </summary>
        public override void _SelectAll(bool l)
        {
            lListUpdating = true;
            base._SelectAll(l);
            lListUpdating = false;
        }

        /// <summary>
        /// Empty override: Delete does nothing in this window.
        /// </summary>
        [ClipperCallingConvention]
        public override void Delete(params __Usual[] a) { }

        /// <summary>
        /// The list type is converted to a __Usual for the base. The four column arrays below are
        /// read by BuildListView, so they must be filled first and kept index-aligned at 14 entries
        /// each.
        /// </summary>
        public AgreementChooseAOWin( __Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType )
        : base(oOwner, oProject, "", false, Vulcan.__Usual.op_Implicit(oListType))
        {
            // Each entry names a field of the OFFEREDARTICLE object shown in that column; entry
            // order fixes column order.
            aListViewColumFields = new __Array(new __Usual[]
            {
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleBimId" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ModelNo" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Name" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ModelName" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Fabricate" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ManufacturerName" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticlePrice" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Price" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Currency" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "CurrencyCalculatedPrice" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "CorrectedPrice" }),
                new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "LifeTimeCostPrice" })
            });

            // One caption per column, in the same order as the field list; the twelfth appends the
            // project's default currency in parentheses, so it needs oProject already set by the
            // base constructor.
            aListViewColumNames = new __Array(new __Usual[]
            {
                Language.GetLang("LANG_ARTICLE_NO") + ":",
                Language.GetLang("LANG_NAME") + ":",
                Language.GetLang("LANG_BIM_ID") + ":",
                Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
                Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
                Language.GetLang("LANG_MODEL") + ":",
                Language.GetLang("LANG_MANUFACTURE") + ":",
                Language.GetLang("LANG_MANUFACTURER") + ":",
                Language.GetLang("LANG_BUDGET_PRICE") + ":",
                Language.GetLang("LANG_UNIT_PRICE") + ":",
                Language.GetLang("LANG_CURRENCY") + ":",
                Language.GetLang("LANG_UNIT_PRICE") + "(" + ((ProjectBase)this.oProject).AppData.DefaultCurrency + "):",
                Language.GetLang("LANG_CORRECTED_UNIT_PRICE") + ":",
                Language.GetLang("LANG_LIFETIME_COST") + ":"
            });

            // Column widths, matched to the fields above by position.
            aListViewColumWidth = new __Array(new __Usual[] { 12, 20, 8, 8, 20, 10, 8, 12, 12, 8, 7, 11, 11, 11 });

            // Marks five columns as Price: budget, unit, currency-calculated, corrected and
            // lifetime cost. Empty strings leave the other columns untyped.
            aListViewColumType = new __Array(new __Usual[] { "", "", "", "", "", "", "", "", "Price", "Price", "", "Price", "Price", "Price" });
            
            this.EnableCheckBoxes();

            // Ties each row's checkbox to the item's Include field.
            cCheckBoxValueField = "Include";
            oListView.SetExStyle( 512U, true );
            // Builds the columns last, after the column arrays, checkboxes and style are set.
            BuildListView();
        }
            
        [ClipperCallingConvention("oEvent")]
        public override __Usual ListViewItemChanged(params __Usual[] a)
        {
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0) oEvent = a[0];
            // The base handler runs on every event; only the Include sync below is skipped while
            // lListUpdating is set.
            base.ListViewItemChanged(oEvent);            

            ListViewItem oListViewItem = (ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem"));
            // Rows store their item under the first column's symbol, so column 1 is fetched to
            // read the item back.
            var oColumn = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(1));
            if (!VulcanRTFuncs.Functions.Empty((__Usual.op_Implicit(oListViewItem))) && !lListUpdating)
            {
                var oItemToInclude = (AgreementOccurrenceAccumulatedToInclude)__Usual.ToObject(
                    oListViewItem.GetValue(new __Usual[] { oColumn.NameSym }));

                // Acts only when the tick differs from Include, so an event for an already-synced
                // row changes nothing.
                if ((__Usual)oItemToInclude.Include != oListViewItem.Checked)
                {
                    oItemToInclude.Include = oListViewItem.Checked;

                    ListViewItem oOldListViewItem;
                    // If a different row was selected, selection moves to the ticked row and both
                    // rows are redrawn to show it.
                    oOldListViewItem = GetSelectedItem();
                    if (((object)oOldListViewItem != (object)oListViewItem) && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOldListViewItem)))
                    {

                        oOldListViewItem.Selected = false;
                        oListViewItem.Selected = true;
                        oListView.SetItemAttributes(__Usual.op_Implicit(oOldListViewItem));
                        oListView.SetItemAttributes(__Usual.op_Implicit(oListViewItem));
                    }

                    // Send dispatches by name to the owner. In AgreementChooseOccurrencesDialog
                    // this reaches AggregatedOccurrenceChanged, which reloads the room-occurrence
                    // window for this item.
                    VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("AGGREGATEDOCCURRENCECHANGED"), __Usual.op_Implicit(oItemToInclude));
                }
            }
            return __Usual._NIL;
        }

        [ClipperCallingConvention]
        public override void UpdateAllItems(params __Usual[] a)
        {
            // Raised while every row is redrawn, a redraw AgreementChooseOIRWin requests after a
            // room tick, so neither window treats the redraw as user ticks.
            lListUpdating = true;
            base.UpdateAllItems();
            lListUpdating =false;
        }

        [ClipperCallingConvention("oEvent")]
        public override __Usual ListViewSelectionChanged(params __Usual[] a)
        {
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0) oEvent = a[0];
            // Selection changes made by the base are kept out of the Include sync.
            lListUpdating = true;
            base.ListViewSelectionChanged(oEvent);
            lListUpdating = false;
            return __Usual._NIL;

        }

        public override bool Load(DBItem oItem, bool lForceReload)
        {
            // The item must be an Agreement or the cast throws. Its OccurrencesToAgreement become
            // the rows, and the refresh runs under the updating flag so filling ticks from Include
            // does not write back.
            global::Library.Functions.ShowWaitCursor();
            this.oItem = oItem;            
            var oAgreement = (Agreement) oItem;            
            this.aItems = oAgreement.OccurrencesToAgreement;           
            this.Caption = Language.GetLang("LANG_OCCURRENCES")+ " - " + oAgreement.Name;            
            lListUpdating = true;            
            RefreshListView();
            lListUpdating = false;
            // Cursor is restored only after the refresh completes.
            global::Library.Functions.ShowNormalCursor();
            return (true);
        }
        #endregion

	}

	
}
