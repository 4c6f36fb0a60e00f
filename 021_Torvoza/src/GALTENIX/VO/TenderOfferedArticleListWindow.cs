/*
 * Lists the offered articles of one tender article. Load stores the tender article, rebuilds the
 * columns, takes its OfferedArticles as the rows and refreshes the list view. BuildListView
 * rebuilds four parallel column arrays on every call. When a checkbox in pane 1 is ticked, it
 * inserts one column per evaluation matrix record between the supplier column and the ranking
 * column. Clicking the checkbox stores the flag and calls Refresh. Refresh first sends NOTIFY
 * SAVEEVALUATION to the owner and suppresses single-item updates for its duration. Opening a row
 * starts an offered-article detail window.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using System.Drawing;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Configuration;
using Torvoza.Galtenix.Classes;

namespace galteNix.VO
{
    public class TenderOfferedArticleListWindow : PurchaseArticleOccurrenceWindow
    {
        /// <summary>
        /// Created in the constructor and shown in pane 1; ButtonClick recognises it by reference.
        /// </summary>
        protected Vulcan.VO.CheckBox oShowEvaluationMatrixDetailsCB;
        /// <summary>
        /// True only while Refresh runs; _UpdateItem skips its base call during that time.
        /// </summary>
        protected bool lRefreshing = false;
        /// <summary>
        /// Mirrors the checkbox and is read by BuildListView when it decides whether to add matrix
        /// columns.
        /// </summary>
        protected bool lShowEvaluationMatrixDetails = false;

        /// <summary>
        /// Appends one entry to each of the four arrays, so they stay index-aligned with one
        /// position per column.
        /// </summary>
        public override void _AddColumn(__Usual uField, string cName, int nWidth, string cType)
        {
            VulcanRTFuncs.Functions.AAdd(aListViewColumFields, uField);
            VulcanRTFuncs.Functions.AAdd(aListViewColumNames, cName);
            VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, nWidth);
            VulcanRTFuncs.Functions.AAdd(aListViewColumType, cType);
        }
        #region VO-Converted

        public override int GetImageIndex(DBRecord oItem)
        {
            int RetVal;
            // Every row gets image 3, whatever the item.
            RetVal = 3;
            return (RetVal);
        }

        public override void _UpdateItem(DBRecord oItem, __Symbol sAction)
        {
            // Updates that arrive during Refresh are dropped, because the whole list is being
            // redrawn anyway.
            if (!(lRefreshing))
            {
                base._UpdateItem(oItem, sAction);
            }
        }

        /// <summary>
        /// Opens a detail window for the chosen offered article, passing this list window along.
        /// </summary>
        public override void DoOpen(DBRecord oItem)
        {
            (new OfferedArticleDetailViewWindowStarter()).Start(oProject, oItem, (Vo.Library.ListWindowCommon)this);
        }

        [ClipperCallingConvention]
        public override void BuildListView(params __Usual[] a)
        {
            // Columns and arrays are cleared first, so repeated builds do not add columns twice.
            this.DeleteAllColumns();
            aListViewColumFields = new __Array();
            aListViewColumNames = new __Array();
            aListViewColumWidth = new __Array();
            aListViewColumType = new __Array();
            // Reads the tender article that Load stored in oItem.
            Torvoza.Galtenix.Classes.TenderArticle oTenderArticle = (Torvoza.Galtenix.Classes.TenderArticle)(oItem);
            _AddColumn("SupplierName", Languages.Language.GetLang("LANG_SUPPLIER") + ":", 10, "");
            if (lShowEvaluationMatrixDetails)
            {
                __Array EM = oTenderArticle.EvaluationMatrix;
                // VO arrays count from 1, so i runs from 1 to ALen and the element is read at i-1.
                // With three matrix records, i is 1 to 3 and elements 0 to 2 are read, giving
                // three extra columns.
                for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(EM); i++)
                {
                    Torvoza.Galtenix.Classes.EvaluationMatrixRecord oEM = (Torvoza.Galtenix.Classes.EvaluationMatrixRecord)__Usual.ToObject(EM[((int)i) - 1]);
                    // The field spec is an array holding 1, the symbol GETEVALUATIONMATRIXVALUE
                    // and the record name, not a plain field name; the record name is also the
                    // header, with width 8 and type N.
                    _AddColumn(new __Array(new __Usual[] { 1, new __Symbol("GETEVALUATIONMATRIXVALUE"), oEM.Name }), oEM.Name, 8, "N");
                    
                }
            }
            // These fixed columns follow the optional matrix columns in a set order.
            _AddColumn("EvaluationSum", Languages.Language.GetLang("LANG_RANKING") + ":", 8, "N");
            _AddColumn("Comment", Languages.Language.GetLang("LANG_COMMENT"), 10, "");
            _AddColumn("ModelNo", Languages.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":", 8, "");
            _AddColumn("AlternativeToNo", Languages.Language.GetLang("LANG_ALTERNATIVE_TO_NO") + ":", 8, "");
            _AddColumn("Name", Languages.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":", 10, "");
            _AddColumn("ModelName", Languages.Language.GetLang("LANG_MODEL") + ":", 15, "");
            _AddColumn("Fabricate", Languages.Language.GetLang("LANG_MANUFACTURE") + ":", 10, "");
            _AddColumn("ManufacturerName", Languages.Language.GetLang("LANG_MANUFACTURER") + ":", 10, "");
            // The four price columns use type Price.
            _AddColumn("TenderArticlePrice", Languages.Language.GetLang("LANG_BUDGET_PRICE") + ":", 8, "Price");
            _AddColumn("CurrencyCalculatedPrice", Languages.Language.GetLang("LANG_UNIT_PRICE") + ":", 7, "Price");
            _AddColumn("CorrectedPrice", Languages.Language.GetLang("LANG_CORRECTED_UNIT_PRICE") + ":", 10, "Price");
            _AddColumn("LifeTimeCostPrice", Languages.Language.GetLang("LANG_LIFETIME_COST") + ":", 10, "Price");
            
            // The base class builds the visible columns from the four arrays.
            base.BuildListView();
        }

        [ClipperCallingConvention("oE")]
        public override __Usual ButtonClick(params __Usual[] a)
        {
            __Usual RetVal;
            __Usual oE = (a.Length > 0) ? a[0] : __Usual._NIL;

            base.ButtonClick(oE);
            // Reacts only when the event is not empty and its Control is this checkbox; other
            // buttons get only the base handling.
            if (!(VulcanRTFuncs.Functions.Empty(oE)) && (__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oE), "Control")) == ((object)oShowEvaluationMatrixDetailsCB)))
            {
                // The flag is set before Refresh, so the next column build includes or omits the
                // matrix columns.
                lShowEvaluationMatrixDetails = oShowEvaluationMatrixDetailsCB.Value;
                
                Refresh();

            }

            RetVal = __Usual._NIL;
            return RetVal;
        }

        [ClipperCallingConvention]
        public override void Refresh(params __Usual[] a)
        {
            lRefreshing = true;
            // The owner is asked to save the evaluation before the base refresh reloads the rows.
            VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("SAVEEVALUATION"));
            base.Refresh();
            lRefreshing = false;
        }

        #endregion

        public TenderOfferedArticleListWindow(__Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, (__Usual)"galteNix", __Usual._NIL, oListType)
        {
            // The list header is hidden and its text blanked.
            this.oListHeader.Hide();
            cListHeader = "";
            // Id -1, default position, 160 by 20.
            this.oShowEvaluationMatrixDetailsCB = new Vulcan.VO.CheckBox(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(), new Dimension(160, 20), Languages.Language.GetLang("LANG_SHOW_EVALUATION_MATRIX_CRITERIA_IN_LIST"));

            this.SetPaneClient(oShowEvaluationMatrixDetailsCB, 1);
        }

        public override bool Load(DBItem oItem, bool lForceReload)
        {
            bool RetVal;
            Torvoza.Galtenix.Classes.TenderArticle oTenderArticle = (Torvoza.Galtenix.Classes.TenderArticle)(oItem);

            // If the same instance is already loaded and no reload is forced, true is returned
            // without rebuilding; the test compares references.
            if (this.oItem != null && ((object)this.oItem == (object)oItem) && !lForceReload)
            {
                return true;
            }

            // oItem is assigned before the null test, so a null argument clears it and makes Load
            // return false.
            this.oItem = oTenderArticle;
            if (this.oItem == null)
            {
                RetVal = false;
            }
            else
            {
                // Columns are built before the rows are assigned and the view is refreshed.
                BuildListView();
                aItems = oTenderArticle.OfferedArticles;
                base.RefreshListView();
                RetVal = true;
            }
            return RetVal;
        }
    }
}
