/*
 * Builds the per-order cost list of a project. BuildListView opens the SELECT with order number
 * and name, then lets the base cost builders append a price expression, a column and a HAVING term
 * for each enabled figure. It then closes the query with the joins from tender_order through the
 * agreement and occurrence tables, the project filter and a GROUP BY per order. The base Load
 * later adds HAVING and ORDER BY and binds the project number to the ?.
 */
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vulcan;

namespace Torvoza.Galtenix.Gui.ListWindow.PurchaseCost
{
    public class OrderPurchaseCostListWindow
        : TopPurchaseCostListWindow
    {
        /// <summary>
        /// The base constructor calls BuildListView with every Show flag false, which gives 9
        /// columns: order_no, name and seven price columns.
        /// </summary>
        public OrderPurchaseCostListWindow(params Vulcan.__Usual[] args) : base(args) { }

        public override void BuildListView(params __Usual[] a)
        {
            // Delete all columns
            base.DeleteAllColumns();

            // Left open so the owner column and each _AddPriceColumn call can append ", expr AS
            // name"; the FROM part can only be added after all of them.
            var getCostsQuery = "SELECT o.no AS order_no, o.name";

            cGetCostsQuery = getCostsQuery;
            // Emptied because _AddPriceColumn joins its terms onto this with OR; a leftover would
            // carry the previous build's conditions into the new one.
            cHavingQueryPart = "";

            // Append Columns
            aListViewColumFields = new __Array(new __Usual[] {
                "order_no",
                "name"
            });
            // The four arrays stay parallel to the select list: entry i of each describes field i,
            // so every addition below touches all four together.
            aListViewColumNames = new __Array(new __Usual[] {
                Language.Language.GetLang("LANG_ORDER_NO"),
                Language.Language.GetLang("LANG_NAME")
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
                // With owners on, FROM cross joins a NULL row plus article_room_owner, and GROUP
                // BY adds owner.name, so rows group per order and owner, with one extra row for
                // quantities without an owner; the base builders count a quantity only on its
                // matching owner row.
                cGetCostsQuery += ", owner.name as owner_name";
                VulcanRTFuncs.Functions.AAdd(aListViewColumFields, "owner_name");
                VulcanRTFuncs.Functions.AAdd(aListViewColumNames, Language.Language.GetLang("LANG_OWNER"));
                VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, 10);
                VulcanRTFuncs.Functions.AAdd(aListViewColumType, "");
            }

            // Add Common Agreement Costs
            _AddCommonAgreementCosts();

            // Add Common Order Costs
            _AddCommonOrderCosts();

            // Append FROM blocks
            cGetCostsQuery += " FROM"
                + (lShowOwnerCosts
                    ? " (select NULL AS name UNION all select * from article_room_owner) AS owner,"
                    : "")
                + " tender_order o "

                // join agreement
                + "JOIN agreement a ON (o.tender_id=a.tender_id AND o.agreement_id = a.agreement_id) "

                // join tender
                + "   JOIN tender tend ON (a.tender_id = tend.tender_id) "

                // left join order_occurrence
                + "	LEFT JOIN order_occurrence oo ON (oo.order_id = o.order_id AND oo.agreement_id = o.agreement_id AND oo.tender_id = o.tender_id) "

                // left join agreement _occurrence
                + "	LEFT JOIN agreement_occurrence ao ON (ao.occurrence_id=oo.occurrence_id) "

                // left join purchase _occurrence
                + "	LEFT JOIN purchase_occurrence po ON (po.occurrence_id=ao.occurrence_id) "

                // left join tender _occurrence
                + "	LEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=po.occurrence_id)  "

                // left join tender_article (tender)
                + "	LEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id) "

                // left join offered_article (agreement)
                + "	LEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id) "

                // Left Join tender_article (agreement)
                + "	LEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id) "

                // left join additional order occurrence
                + "	LEFT JOIN addition_order_occurrence aoo ON (aoo.order_id = o.order_id AND aoo.agreement_id = o.agreement_id AND aoo.tender_id = o.tender_id) "

                // left join offered_article(2) (agreement)
                + "	LEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id) "

                // where criteria
                + " WHERE tend.project_id = ? "

                // Group by criteria
                + " GROUP BY o.order_id, o.agreement_id, o.tender_id, o.no, o.name "
                + (lShowOwnerCosts
                    ? ", owner.name"
                    : ""
                );

            // append ORDER BY
            cCostQueryOrderBy = " ORDER BY o.no, o.name"
                + (lShowOwnerCosts
                    ? ", owner.name"
                    : ""
                );

            base.BuildListView();
        }
    }
}
