/*
 * Builds the columns and grouped cost query for a list with one row per order of a project,
 * optionally split per room owner. It follows the same steps as the other cost lists: reset, key
 * columns, the shared agreement and order price helpers, then FROM, WHERE and GROUP BY. Unlike
 * them, it has no manually entered budget columns. HAVING, ORDER BY and binding the project number
 * are left to the base class's Load.
 */
namespace Torvoza.galteNix
{
    using Languages;
    using Vo.Library;
    using Vulcan;
    using Vulcan.Internal;
    using VulcanRTFuncs;

    public class OrderPurchaseCostListWindow : TopPurchaseCostListWindow
    {
        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            base.DeleteAllColumns();
            this.cGetCostsQuery = "SELECT o.no AS order_no, o.name";
            // Cleared because every _AddPriceColumn call extends the HAVING text, and this method
            // runs again on each layout change.
            this.cHavingQueryPart = "";
            // The fields, names, widths and types arrays are parallel and must follow the SELECT
            // list order.
            base.aListViewColumFields = new Vulcan.__Array(new __Usual[] { (__Usual) "order_no", (__Usual) "name" });
            base.aListViewColumNames = new Vulcan.__Array(new __Usual[] { (__Usual) Language.GetLang("LANG_ORDER_NO"), (__Usual) Language.GetLang("LANG_NAME") });
            base.aListViewColumWidth = new Vulcan.__Array(new __Usual[] { (__Usual) 10, (__Usual) 15 });
            base.aListViewColumType = new Vulcan.__Array(new __Usual[] { (__Usual) "C", (__Usual) "C" });
            // In owner mode each order is repeated per owner row, including the NULL owner, and
            // the shared helpers count only quantities whose owner matches that row.
            if (this.lShowOwnerCosts)
            {
                this.cGetCostsQuery = this.cGetCostsQuery + ", owner.name as owner_name";
                Functions.AAdd(base.aListViewColumFields, (__Usual) "owner_name");
                Functions.AAdd(base.aListViewColumNames, (__Usual) Language.GetLang("LANG_OWNER"));
                Functions.AAdd(base.aListViewColumWidth, (__Usual) 10);
                Functions.AAdd(base.aListViewColumType, (__Usual) "");
            }
            // Both helpers append to cGetCostsQuery, so they have to run after the key columns and
            // before FROM is added.
            this._AddCommonAgreementCosts(new __Usual[0]);
            this._AddCommonOrderCosts(new __Usual[0]);
            // Joins start from tender_order and reach agreement occurrences through this order's
            // occurrences, so article values cover only occurrences of the order. Additional order
            // occurrences are joined on order, agreement and tender. Every other selected column
            // is an aggregate, so GROUP BY lists the order's keys plus owner.name in owner mode.
            this.cGetCostsQuery = this.cGetCostsQuery + " FROM" + (!this.lShowOwnerCosts ? "" : " (select NULL AS name UNION all select * from article_room_owner) AS owner,") + " tender_order o JOIN agreement a ON (o.tender_id=a.tender_id AND o.agreement_id = a.agreement_id) " + "   JOIN tender tend ON (a.tender_id = tend.tender_id) " + "\tLEFT JOIN order_occurrence oo ON (oo.order_id = o.order_id AND oo.agreement_id = o.agreement_id AND oo.tender_id = o.tender_id) " + "\tLEFT JOIN agreement_occurrence ao ON (ao.occurrence_id=oo.occurrence_id) " + "\tLEFT JOIN purchase_occurrence po ON (po.occurrence_id=ao.occurrence_id) " + "\tLEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=po.occurrence_id)  " + "\tLEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id) " + "\tLEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id) " + "\tLEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id) " + "\tLEFT JOIN addition_order_occurrence aoo ON (aoo.order_id = o.order_id AND aoo.agreement_id = o.agreement_id AND aoo.tender_id = o.tender_id) " + "\tLEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id) " + " WHERE tend.project_id = ? " + " GROUP BY o.order_id, o.agreement_id, o.tender_id, o.no, o.name " + (!this.lShowOwnerCosts ? "" : ", owner.name");
            // The sort keys repeat the grouped key columns, and owner rows of one order stay
            // together.
            this.cCostQueryOrderBy = " ORDER BY o.no, o.name" + (!this.lShowOwnerCosts ? "" : ", owner.name");
            base.BuildListView(new __Usual[0]);
            return;
        }
    }
}
