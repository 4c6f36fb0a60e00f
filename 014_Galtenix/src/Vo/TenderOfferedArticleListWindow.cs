/*
 * Lists the offered articles of one tender article, one row per offer with supplier, ranking,
 * prices and other fields. Load stores the tender article, builds the columns from it and fills
 * the rows from its OfferedArticles. A checkbox adds one column per evaluation matrix criterion.
 * Toggling it calls Refresh, which first sends SAVEEVALUATION to the owner. While that runs,
 * lRefreshing makes _UpdateItem drop item updates. Opening a row shows it in an
 * OfferedArticleDetailViewWindow linked back to this list.
 */
using System.Windows.Forms;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Domain;
using OfferedArticleDetailViewWindow = Torvoza.Galtenix.OfferedArticleDetailViewWindow;

namespace Vo
{
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public class TenderOfferedArticleListWindow : Torvoza.Galtenix.PurchaseArticleOccurrenceWindow
    {
        /// <summary>
        /// Placed in pane 1 by the constructor; ButtonClick copies its Value into
        /// lShowEvaluationMatrixDetails.
        /// </summary>
        protected global::Vulcan.VO.CheckBox oShowEvaluationMatrixDetailsCB;
        /// <summary>
        /// Keeps four parallel arrays in step, so index i in each describes the same column;
        /// appending to only some would misalign every later column. uField is either a field name
        /// or a spec array, as the matrix columns show.
        /// </summary>
        public virtual void _AddColumn(__Usual uField, string cName, int nWidth, string cType)
        {
            VulcanRTFuncs.Functions.AAdd(aListViewColumFields, uField);
            VulcanRTFuncs.Functions.AAdd(aListViewColumNames, cName);
            VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, nWidth);
            VulcanRTFuncs.Functions.AAdd(aListViewColumType, cType);
            return;
        }

        public override int GetImageIndex(DBRecord oItem)
        {
            int nImgIdx;
            // Every row gets image index 3, whatever the item.
            nImgIdx = 3;
            return nImgIdx;
        }

        public override void _UpdateItem(DBRecord oItem, __Symbol sAction)
        {
            // Skips updates that arrive while Refresh runs, such as those caused by the
            // SAVEEVALUATION notification.
            if (!lRefreshing) {
                base._UpdateItem(oItem, sAction);
            }
            return;
        }

        public override void DoOpen(DBRecord oItem)
        {
            OfferedArticleDetailViewWindow oWin;
            // The detail window is owned by the project's shell window and receives the project
            // and the clicked offered article.
            oWin = new OfferedArticleDetailViewWindow(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oItem));
            oWin.ListWindow = this;
            oWin.Show();
            return;
        }

        [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            TenderArticle oArt;
            __Array aMatrix;
            uint nCount;
            uint nIndex;
            EvaluationMatrixRecord xmno;
            // Clears the old columns and definitions first, so a rebuild does not append
            // duplicates.
            DeleteAllColumns();
            aListViewColumFields = new __Array(new __Usual[0]);
            aListViewColumNames = new __Array(new __Usual[0]);
            aListViewColumWidth = new __Array(new __Usual[0]);
            aListViewColumType = new __Array(new __Usual[0]);
            // Columns depend on the loaded tender article, so Load sets oItem before calling this.
            oArt = (TenderArticle)(oItem);
            _AddColumn("SupplierName", string.Concat(Language.GetLang("LANG_SUPPLIER"),":"), 10, "");
            if (lShowEvaluationMatrixDetails) {
                aMatrix = oArt.EvaluationMatrix;
                nCount = VulcanRTFuncs.Functions.ALen(aMatrix);
                // Vulcan arrays count from 1 and __GetElement from 0: with 3 criteria nIndex runs
                // 1..3 and reads elements 0..2, adding 3 columns between Supplier and Ranking.
                for (nIndex = 1; nIndex <= nCount; nIndex++) {
                    xmno = (EvaluationMatrixRecord)(__Usual.ToObject(aMatrix.__GetElement(checked((int)nIndex - 1))));
                    // The field spec is an array of 1, the symbol GETEVALUATIONMATRIXVALUE and the
                    // criterion name; the name also serves as the header.
                    _AddColumn(new __Array(new __Usual[] { 1, new __Symbol("GETEVALUATIONMATRIXVALUE"), ((DBRecord)xmno).Name }), ((DBRecord)xmno).Name, 8, "N");
                }
            }
            _AddColumn("EvaluationSum", string.Concat(Language.GetLang("LANG_RANKING"),":"), 8, "N");
            _AddColumn("Comment", Language.GetLang("LANG_COMMENT"), 10, "");
            _AddColumn("ModelNo", string.Concat(Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"),":"), 8, "");
            _AddColumn("AlternativeToNo", string.Concat(Language.GetLang("LANG_ALTERNATIVE_TO_NO"),":"), 8, "");
            _AddColumn("Name", string.Concat(Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"),":"), 10, "");
            _AddColumn("ModelName", string.Concat(Language.GetLang("LANG_MODEL"),":"), 15, "");
            _AddColumn("Fabricate", string.Concat(Language.GetLang("LANG_MANUFACTURE"),":"), 10, "");
            _AddColumn("ManufacturerName", string.Concat(Language.GetLang("LANG_MANUFACTURER"),":"), 10, "");
            _AddColumn("TenderArticlePrice", string.Concat(Language.GetLang("LANG_BUDGET_PRICE"),":"), 8, "Price");
            _AddColumn("CurrencyCalculatedPrice", string.Concat(Language.GetLang("LANG_UNIT_PRICE"),":"), 7, "Price");
            _AddColumn("CorrectedPrice", string.Concat(Language.GetLang("LANG_CORRECTED_UNIT_PRICE"),":"), 10, "Price");
            _AddColumn("LifeTimeCostPrice", string.Concat(Language.GetLang("LANG_LIFETIME_COST"),":"), 10, "Price");
            // The base class builds the visible columns from the four arrays filled above.
            base.BuildListView();
            return;
        }

        [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oE" })]
        public override __Usual ButtonClick(params __Usual[] a)
        {
            __Usual a_1;
            __Usual xoE;
            xoE = ((a != null) && (a.Length >= 1)) ? a[0] : __Usual._NIL;
            base.ButtonClick(xoE);
            // The Empty check keeps IVarGet from running on a NIL event; only clicks on the
            // checkbox go further.
            if (!VulcanRTFuncs.Functions.Empty(xoE) && (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xoE), "Control") == oShowEvaluationMatrixDetailsCB)) {
                lShowEvaluationMatrixDetails = oShowEvaluationMatrixDetailsCB.Value;
                Refresh();
            }
            a_1 = __Usual._NIL;
            return a_1;
        }

        [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public override void Refresh(params __Usual[] a)
        {
            lRefreshing = true;
            // The owner is told to save the evaluation before the list is refreshed; lRefreshing
            // is already set, so item updates this triggers are dropped.
            VulcanRTFuncs.Functions.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("SAVEEVALUATION"));
            base.Refresh();
            lRefreshing = false;
            return;
        }

        protected bool lRefreshing = false;
        protected bool lShowEvaluationMatrixDetails = false;

        public TenderOfferedArticleListWindow(__Usual oOwner, __Usual oProject, global::Domain.EquipmentListType oListType) : 
                base(oOwner, oProject, "galteNix", __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))
        {
            ((global::Vulcan.VO.Control)this.oListHeader).Hide();
            cListHeader = "";
            oShowEvaluationMatrixDetailsCB = new global::Vulcan.VO.CheckBox(__Usual.op_Implicit(this), -1, new global::Vulcan.VO.Point(), new global::Vulcan.VO.Dimension(160, 20), Language.GetLang("LANG_SHOW_EVALUATION_MATRIX_CRITERIA_IN_LIST"));
            this.SetPaneClient(oShowEvaluationMatrixDetailsCB, 1);
        }

        public override bool Load(DBItem oItem, bool lForceReload)
        {
            bool a;
            TenderArticle xart;
            xart = (TenderArticle)(oItem);
            // Loading the same non-empty item again without lForceReload returns true at once and
            // skips rebuilding.
            if ((!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(this.oItem))) && (ReferenceEquals(this.oItem, oItem) && (!lForceReload))) {
                return true;
            }
            this.oItem = xart;
            // An empty item is still stored, but the list is left untouched and false is returned.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(this.oItem))) {
                a = false;
            } else {
                // Columns are built before the rows are set, because the criteria columns come
                // from this article's matrix.
                BuildListView();
                aItems = xart.OfferedArticles;
                base.RefreshListView();
                a = true;
            }
            return a;
        }
    }
}
