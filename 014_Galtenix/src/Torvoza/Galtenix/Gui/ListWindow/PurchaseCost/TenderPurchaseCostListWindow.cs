/*
 * Builds the per-tender cost list of a project. BuildListView opens the SELECT with tender number
 * and name, then adds its own manually entered budget columns and summed agreement values around
 * the base class's common agreement and order cost builders. It closes with the joins from tender
 * through the occurrence tables, the project filter and a GROUP BY per tender. HAVING and ORDER BY
 * are added later by the base Load.
 */
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vulcan;

namespace Torvoza.Galtenix.Gui.ListWindow.PurchaseCost
{
    public class TenderPurchaseCostListWindow : TopPurchaseCostListWindow
    {
        public TenderPurchaseCostListWindow(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Example: with manual budget and option flags on and owner and balance off, this gives 21
        /// columns: two text columns, 3 budget, 9 from the agreement builder, 3 agreement sums and
        /// 4 order figures.
        /// </summary>
        public override void BuildListView(params __Usual[] a)
        {
            // Suffixes for the localized headings of the buy, option and sum variant of each
            // figure; for example, budget_price is headed by the LANG_TENDER_COST_BUDGET text
            // followed by strBuy.
            string strBuy = " (" + Language.Language.GetLang("LANG_BUY") + ")";
            string strOption = " (" + Language.Language.GetLang("LANG_OPTION") + ")";
            string strSum = " (" + Language.Language.GetLang("LANG_SUM") + ")";

            // Delete all columns
            base.DeleteAllColumns();

            var getCostsQuery = "SELECT t.tender_no, t.name ";

            cGetCostsQuery = getCostsQuery;
            // Reset because _AddPriceColumn only ever appends OR terms to it.
            cHavingQueryPart = "";

            // Append Columns
            aListViewColumFields = new __Array(new __Usual[] {
                "tender_no",
                "name"
            });
            aListViewColumNames = new __Array(new __Usual[] {
                Language.Language.GetLang("LANG_TENDER_NO"),
                Language.Language.GetLang("LANG_NAME"),
            });
            aListViewColumWidth = new __Array(new __Usual[] {
               10,
               15
            });
            aListViewColumType = new __Array(new __Usual[] {
               "C",
               "C"
            });

            // show owner table
            if (lShowOwnerCosts)
            {
                // Uses the same owner cross join as the order list: rows group per tender and
                // owner, and quantities count only on the matching owner row.
                cGetCostsQuery += ", owner.name as owner_name";
                VulcanRTFuncs.Functions.AAdd(aListViewColumFields, "owner_name");
                VulcanRTFuncs.Functions.AAdd(aListViewColumNames, Language.Language.GetLang("LANG_OWNER"));
                VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, 10);
                VulcanRTFuncs.Functions.AAdd(aListViewColumType, "");
            }

            // Budget costs - manually entered costs
            if (lShowManuallBudgetCosts)
            {
                // t.budget_price is a plain tender column, not an aggregate, so it is valid only
                // because it is added to GROUP BY further down. COALESCE makes a missing budget 0
                // for the HAVING test.
                _AddPriceColumn("COALESCE(t.budget_price, 0)", "budget_price", Language.Language.GetLang("LANG_TENDER_COST_BUDGET") + strBuy);

                // Option budget columns appear only when manual budgets are also shown.
                if (lShowOptionCosts)
                {
                    _AddPriceColumn("COALESCE(t.budget_price_option, 0)", "budget_price_option",
                        Language.Language.GetLang("LANG_TENDER_COST_BUDGET") + strOption);

                    _AddPriceColumn("COALESCE(t.budget_price_option, 0) + COALESCE(t.budget_price, 0)", "sum_budget_price",
                        Language.Language.GetLang("LANG_TENDER_COST_BUDGET") + strSum);
                }
            }

            // Add Common Agreement Costs
            _AddCommonAgreementCosts();

            // Budget costs for all agreements
            if (lShowManuallBudgetCosts)
            {
                // This correlated subquery sums the agreements of the grouped tender and ignores
                // the joined rows and the owner, so with owners on each owner row of a tender
                // repeats the same total.
                _AddPriceColumn("COALESCE((SELECT sum(COALESCE(aSub.sum_purchase,0)) FROM agreement aSub WHERE t.tender_id=aSub.tender_id),0)", "sum_agreement_cost",
                    Language.Language.GetLang("LANG_SUM_AGREEMENT_VALUES") + strBuy);

                if (lShowOptionCosts)
                {
                    _AddPriceColumn("COALESCE((SELECT sum(COALESCE(aSub.sum_option,0)) FROM agreement aSub WHERE t.tender_id=aSub.tender_id),0)", "sum_agreement_cost_option",
                        Language.Language.GetLang("LANG_SUM_AGREEMENT_VALUES") + strOption);

                    // Adds each agreement's option and purchase sums; for example, agreements with
                    // (option 20, purchase 100) and (option 0, purchase 50) give 170.
                    _AddPriceColumn("COALESCE((SELECT sum(COALESCE(aSub.sum_option,0) + COALESCE(aSub.sum_purchase,0)) FROM agreement aSub WHERE t.tender_id=aSub.tender_id),0)", "sum_agreement_cost_sum",
                        Language.Language.GetLang("LANG_SUM_AGREEMENT_VALUES") + strSum);
                }
            }

            // Add Common Order Costs
            _AddCommonOrderCosts();

            // Append FROM blocks
            cGetCostsQuery += " FROM"
			+ (lShowOwnerCosts
                    ? " (select NULL AS name UNION all select * from article_room_owner) AS owner,"
                    : ""
                )
                + " tender t "

                // left join purchase_occurrence
                + "	LEFT JOIN purchase_occurrence po ON (po.article_tender_id = t.tender_id) "

                // left join tender_occurrence
                + "	LEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=po.occurrence_id)  "

                // left join tender_article (tender)
                + "	LEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id) "

                // left join agreement_occurrence
                + "	LEFT JOIN agreement_occurrence ao ON (po.occurrence_id=ao.occurrence_id) "

                // left join offered_article (agreement)
                + "	LEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id) "

                // Left Join tender_article (agreement)
                + "	LEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id) "

                // Left Join order_occurrence
                + "	LEFT JOIN order_occurrence oo ON (ao.occurrence_id=oo.occurrence_id) "

                // left join additional order occurrence
                + "	LEFT JOIN addition_order_occurrence aoo ON (po.occurrence_id=aoo.occurrence_id)  "

                // left join offered_article(2) (agreement)
                + "	LEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id) "

                // where criteria
                + " WHERE t.project_id = ? "

                // Group by criteria
                + " GROUP BY t.tender_id, t.tender_no, t.name "
                + (lShowOwnerCosts
                    ? ", owner.name"
                    : ""
                );

            // Extends the GROUP BY list, which is still the tail of cGetCostsQuery because HAVING
            // and ORDER BY are only added by Load. The condition matches the one under which the
            // budget columns were selected.
            if (lShowManuallBudgetCosts)
            {
                cGetCostsQuery += ", t.budget_price ";

                if (lShowOptionCosts)
                {
                    cGetCostsQuery += ", t.budget_price_option";
                }
            }

            // append ORDER BY
            cCostQueryOrderBy = " ORDER BY t.tender_no, t.name"
                + (lShowOwnerCosts
                    ? ", owner.name"
                    : ""
                );

            base.BuildListView();
        }
    }
}
