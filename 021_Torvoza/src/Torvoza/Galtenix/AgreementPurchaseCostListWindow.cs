/*
 * Builds the column layout and grouped cost query for a list with one row per agreement in a
 * project, optionally split per room owner. It resets the inherited column arrays and query parts
 * and adds the agreement key columns. The base class's shared helpers then append tender,
 * agreement and order price columns, and this class adds its own manually entered agreement values
 * in between. Finally it appends FROM, WHERE and GROUP BY. The base class's Load then adds HAVING
 * and ORDER BY and binds the project number to the single placeholder.
 */
namespace Torvoza.galteNix
{
    using Languages;
    using Vo.Library;
    using Vulcan;
    using Vulcan.Internal;
    using VulcanRTFuncs;

    public class AgreementPurchaseCostListWindow : TopPurchaseCostListWindow
    {
        public AgreementPurchaseCostListWindow(params Vulcan.__Usual[] args) : base(args) { }

        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            // The three suffixes tell apart the buy, option and summed variants of the same
            // localized heading, each shown as the heading followed by " (", the localized word
            // and ")".
            string cBuySuffix = " (" + Language.GetLang("LANG_BUY") + ")";
            string cOptionSuffix = " (" + Language.GetLang("LANG_OPTION") + ")";
            string cSumSuffix = " (" + Language.GetLang("LANG_SUM") + ")";
            base.DeleteAllColumns();
            this.cGetCostsQuery = "SELECT a.no AS agreement_no, a.name, s.name as supplier_name";
            // Resetting the HAVING text matters because _AddPriceColumn extends it on every call,
            // so a rebuild after a flag change would otherwise repeat the previous conditions.
            this.cHavingQueryPart = "";
            // The four arrays are parallel: entry n of fields, names, widths and types describes
            // one column, and the SELECT list must yield the fields in that same order.
            base.aListViewColumFields = new Vulcan.__Array(new __Usual[] { (__Usual) "agreement_no", (__Usual) "name", (__Usual) "supplier_name" });
            base.aListViewColumNames = new Vulcan.__Array(new __Usual[] { (__Usual) Language.GetLang("LANG_AGREEMENT_NO"), (__Usual) Language.GetLang("LANG_NAME"), (__Usual) Language.GetLang("LANG_SUPPLIER") });
            base.aListViewColumWidth = new Vulcan.__Array(new __Usual[] { (__Usual) 10, (__Usual) 15, (__Usual) 15 });
            base.aListViewColumType = new Vulcan.__Array(new __Usual[] { (__Usual) "C", (__Usual) "C", (__Usual) "C" });
            // In owner mode the owner name becomes a key column, and each agreement appears once
            // per row of the cross-joined owner set, including its NULL row.
            if (this.lShowOwnerCosts)
            {
                this.cGetCostsQuery = this.cGetCostsQuery + ", owner.name as owner_name";
                Functions.AAdd(base.aListViewColumFields, (__Usual) "owner_name");
                Functions.AAdd(base.aListViewColumNames, (__Usual) Language.GetLang("LANG_OWNER"));
                Functions.AAdd(base.aListViewColumWidth, (__Usual) 10);
                Functions.AAdd(base.aListViewColumType, (__Usual) "");
            }
            // Price columns must be added here, after the key columns and before FROM is appended,
            // because _AddPriceColumn appends ", expression AS alias" to the end of
            // cGetCostsQuery.
            this._AddCommonAgreementCosts(new __Usual[0]);
            if (this.lShowManuallBudgetCosts)
            {
                // These are plain agreement columns, not aggregates. For example, sum_purchase 100
                // and sum_option NULL give 100, 0 and 100 for the three columns.
                base._AddPriceColumn("COALESCE(a.sum_purchase,0)", "agreement_value", Language.GetLang("LANG_AGREEMENT_VALUE") + cBuySuffix);
                if (this.lShowOptionCosts)
                {
                    base._AddPriceColumn("COALESCE(a.sum_option,0)", "agreement_value_option", Language.GetLang("LANG_AGREEMENT_VALUE") + cOptionSuffix);
                    base._AddPriceColumn("COALESCE(a.sum_purchase,0) + COALESCE(a.sum_option,0)", "agreement_value_sum", Language.GetLang("LANG_AGREEMENT_VALUE") + cSumSuffix);
                }
            }
            this._AddCommonOrderCosts(new __Usual[0]);
            // The owner derived table is cross-joined ahead of the agreement joins. Purchase
            // occurrences of the agreement's tender lead through agreement and order occurrences
            // to the tender and offered article prices. The only placeholder is the project number
            // bound in Load.
            this.cGetCostsQuery = this.cGetCostsQuery + " FROM" + (!this.lShowOwnerCosts ? "" : " (select NULL AS name UNION all select * from article_room_owner) AS owner,") + " agreement a JOIN supplier s USING (supplier_id) JOIN tender tend ON (a.tender_id = tend.tender_id) " + " \tLEFT JOIN purchase_occurrence po ON (a.tender_id = po.article_tender_id) " + " \tLEFT JOIN agreement_occurrence ao ON (ao.occurrence_id=po.occurrence_id AND ao.agreement_id = a.agreement_id AND ao.tender_id = a.tender_id) " + " \tLEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=ao.occurrence_id)  " + " \tLEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id) \t" + " \tLEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id) " + " \tLEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id) " + " \tLEFT JOIN order_occurrence oo ON (ao.occurrence_id=oo.occurrence_id) " + " \tLEFT JOIN addition_order_occurrence aoo ON (aoo.agreement_id=a.agreement_id AND aoo.tender_id = a.tender_id AND po.occurrence_id=aoo.occurrence_id) " + "\tLEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id) " + " WHERE tend.project_id = ? " + " GROUP BY a.agreement_id, a.tender_id, a.no, a.name, s.name " + (!this.lShowOwnerCosts ? "" : ", owner.name");
            // a.sum_purchase and a.sum_option appear unaggregated in the SELECT, so they join the
            // GROUP BY under exactly the flags that added them.
            if (this.lShowManuallBudgetCosts)
            {
                this.cGetCostsQuery = this.cGetCostsQuery + ", a.sum_purchase ";
                if (this.lShowOptionCosts)
                {
                    this.cGetCostsQuery = this.cGetCostsQuery + ", a.sum_option ";
                }
            }
            // ORDER BY is kept apart from cGetCostsQuery because Load has to insert the HAVING
            // clause between GROUP BY and ORDER BY.
            this.cCostQueryOrderBy = " ORDER BY a.no, a.name" + (!this.lShowOwnerCosts ? "" : ", owner.name");
            base.BuildListView(new __Usual[0]);
            return;
        }
    }
}
