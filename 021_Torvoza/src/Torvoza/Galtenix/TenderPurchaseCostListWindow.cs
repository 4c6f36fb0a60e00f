/*
 * Builds the columns and grouped cost query for a list with one row per tender of a project,
 * optionally split per room owner. Besides the shared agreement and order helpers of the base
 * class, it adds the tender's manually entered budgets. It also adds totals of the manually
 * entered values of all agreements of each tender. The resulting column order is key columns,
 * owner, tender budgets, article-based agreement columns, agreement value totals, then order
 * columns. Load in the base class appends HAVING and ORDER BY and supplies the project number.
 */
namespace Torvoza.galteNix
{
    using Languages;
    using Vo.Library;
    using Vulcan;
    using Vulcan.Internal;
    using VulcanRTFuncs;

    public class TenderPurchaseCostListWindow : TopPurchaseCostListWindow
    {
        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            // The suffixes mark the buy, option and summed variants of one localized heading.
            string cBuySuffix = " (" + Language.GetLang("LANG_BUY") + ")";
            string cOptionSuffix = " (" + Language.GetLang("LANG_OPTION") + ")";
            string cSumSuffix = " (" + Language.GetLang("LANG_SUM") + ")";
            base.DeleteAllColumns();
            this.cGetCostsQuery = "SELECT t.tender_no, t.name "; 
            // Reset because _AddPriceColumn keeps extending the HAVING text across calls.
            this.cHavingQueryPart = "";
            // The four arrays are parallel and their order must match the SELECT list.
            base.aListViewColumFields = new Vulcan.__Array(new __Usual[] { (__Usual) "tender_no", (__Usual) "name" });
            base.aListViewColumNames = new Vulcan.__Array(new __Usual[] { (__Usual) Language.GetLang("LANG_TENDER_NO"), (__Usual) Language.GetLang("LANG_NAME") });
            base.aListViewColumWidth = new Vulcan.__Array(new __Usual[] { (__Usual) 10, (__Usual) 15 });
            base.aListViewColumType = new Vulcan.__Array(new __Usual[] { (__Usual) "C", (__Usual) "C" });
            // In owner mode each tender repeats per owner row, including a NULL owner row.
            if (this.lShowOwnerCosts)
            {
                this.cGetCostsQuery = this.cGetCostsQuery + ", owner.name as owner_name";
                Functions.AAdd(base.aListViewColumFields, (__Usual) "owner_name");
                Functions.AAdd(base.aListViewColumNames, (__Usual) Language.GetLang("LANG_OWNER"));
                Functions.AAdd(base.aListViewColumWidth, (__Usual) 10);
                Functions.AAdd(base.aListViewColumType, (__Usual) "");
            }
            if (this.lShowManuallBudgetCosts)
            {
                // These read the tender's own budget fields, with NULL turned into 0. For example,
                // budget_price 500 and budget_price_option NULL give 500, 0 and 500.
                base._AddPriceColumn("COALESCE(t.budget_price, 0)", "budget_price", Language.GetLang("LANG_TENDER_COST_BUDGET") + cBuySuffix);
                if (this.lShowOptionCosts)
                {
                    base._AddPriceColumn("COALESCE(t.budget_price_option, 0)", "budget_price_option", Language.GetLang("LANG_TENDER_COST_BUDGET") + cOptionSuffix);
                    base._AddPriceColumn("COALESCE(t.budget_price_option, 0) + COALESCE(t.budget_price, 0)", "sum_budget_price", Language.GetLang("LANG_TENDER_COST_BUDGET") + cSumSuffix);
                }
            }
            // The helpers must run here so their columns land between the budget columns and the
            // agreement totals, and before FROM is appended.
            this._AddCommonAgreementCosts(new __Usual[0]);
            if (this.lShowManuallBudgetCosts)
            {
                // A correlated subquery per tender sums sum_purchase over all its agreements, so
                // the total is not multiplied by the joined occurrence rows. For example,
                // agreements with 100 and NULL give 100.
                base._AddPriceColumn("COALESCE((SELECT sum(COALESCE(aSub.sum_purchase,0)) FROM agreement aSub WHERE t.tender_id=aSub.tender_id),0)", "sum_agreement_cost", Language.GetLang("LANG_SUM_AGREEMENT_VALUES") + cBuySuffix);
                if (this.lShowOptionCosts)
                {
                    base._AddPriceColumn("COALESCE((SELECT sum(COALESCE(aSub.sum_option,0)) FROM agreement aSub WHERE t.tender_id=aSub.tender_id),0)", "sum_agreement_cost_option", Language.GetLang("LANG_SUM_AGREEMENT_VALUES") + cOptionSuffix);
                    // Option and purchase are added per agreement before summing. For example,
                    // agreements with 100 plus NULL and 30 plus 20 give 150.
                    base._AddPriceColumn("COALESCE((SELECT sum(COALESCE(aSub.sum_option,0) + COALESCE(aSub.sum_purchase,0)) FROM agreement aSub WHERE t.tender_id=aSub.tender_id),0)", "sum_agreement_cost_sum", Language.GetLang("LANG_SUM_AGREEMENT_VALUES") + cSumSuffix);
                }
            }
            this._AddCommonOrderCosts(new __Usual[0]);
            // Joins start from the tender and follow its purchase occurrences. Agreement
            // occurrences and additional order occurrences are matched on the occurrence id alone.
            // The WHERE filter uses the tender's project_id, bound to the project number in Load.
            this.cGetCostsQuery = this.cGetCostsQuery + " FROM" + (!this.lShowOwnerCosts ? "" : " (select NULL AS name UNION all select * from article_room_owner) AS owner,") + " tender t " + "\tLEFT JOIN purchase_occurrence po ON (po.article_tender_id = t.tender_id) " + "\tLEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=po.occurrence_id)  " + "\tLEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id) " + "\tLEFT JOIN agreement_occurrence ao ON (po.occurrence_id=ao.occurrence_id) " + "\tLEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id) " + "\tLEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id) " + "\tLEFT JOIN order_occurrence oo ON (ao.occurrence_id=oo.occurrence_id) " + "\tLEFT JOIN addition_order_occurrence aoo ON (po.occurrence_id=aoo.occurrence_id)  " + "\tLEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id) " + " WHERE t.project_id = ? " + " GROUP BY t.tender_id, t.tender_no, t.name " + (!this.lShowOwnerCosts ? "" : ", owner.name");
            // The budget fields are selected unaggregated, so they are added to GROUP BY under the
            // same flags that added their columns.
            if (this.lShowManuallBudgetCosts)
            {
                this.cGetCostsQuery = this.cGetCostsQuery + ", t.budget_price ";
                if (this.lShowOptionCosts)
                {
                    this.cGetCostsQuery = this.cGetCostsQuery + ", t.budget_price_option";
                }
            }
            // Load puts HAVING before this ORDER BY text.
            this.cCostQueryOrderBy = " ORDER BY t.tender_no, t.name" + (!this.lShowOwnerCosts ? "" : ", owner.name");
            base.BuildListView(new __Usual[0]);
            return;
        }
    }
}
