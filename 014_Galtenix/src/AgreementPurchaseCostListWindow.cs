/*
 * Builds the SQL text and column layout for a per-agreement cost list, then hands both to the
 * inherited BuildListView. Agreement number, name and supplier come first. An optional owner
 * column, the columns from the inherited cost helpers and, when enabled, the manual agreement
 * value columns follow. The FROM, WHERE and GROUP BY text is appended only after every select-list
 * column is in place, and GROUP BY and ORDER BY grow under the same flags that added the owner and
 * agreement value columns.
 */
using Vulcan;
using VO = Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Language;
using Library = Torvoza.Galtenix.Library;
using System.Runtime.CompilerServices;
using Array = Vulcan.__Array;
using usual = Vulcan.__Usual;
using TopPurchaseCostListWindow = Torvoza.Galtenix.Gui.ListWindow.PurchaseCost.TopPurchaseCostListWindow;

public class AgreementPurchaseCostListWindow : TopPurchaseCostListWindow {
    public AgreementPurchaseCostListWindow(params Vulcan.__Usual[] args) : base(args) { }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void BuildListView(params usual[] a) {
        var archAndTech = $" ({Language.GetLang("LANG_BUY")})";
        var option = $" ({Language.GetLang("LANG_OPTION")})";
        var sum = $" ({Language.GetLang("LANG_SUM")})";

        // The column arrays below are rebuilt from scratch on every call, so the old columns are
        // dropped first.
        this.DeleteAllColumns();

        cGetCostsQuery = @"SELECT a.no AS agreement_no, a.name, s.name as supplier_name";

        cHavingQueryPart = "";

        // These four arrays run in parallel, so every column added later must push one entry onto
        // each. Otherwise the field, caption, width and type of later columns fall out of step.
        aListViewColumFields = new Array("agreement_no", "name", "supplier_name");
        aListViewColumNames = new Array(
            Language.GetLang("LANG_AGREEMENT_NO"),
            Language.GetLang("LANG_NAME"),
            Language.GetLang("LANG_SUPPLIER"));
        aListViewColumWidth = new Array(10, 15, 15);
        aListViewColumType = new Array("C", "C", "C");

        if (lShowOwnerCosts) {
            cGetCostsQuery = cGetCostsQuery + ", owner.name as owner_name";

            aListViewColumFields.Add("owner_name");
            aListViewColumNames.Add(Language.GetLang("LANG_OWNER"));
            aListViewColumWidth.Add(10);
            aListViewColumType.Add("");
        }

        // This and _AddCommonOrderCosts run after the fixed columns and before FROM is appended,
        // so any text they add to cGetCostsQuery lands in the select list.
        _AddCommonAgreementCosts();

        if (lShowManuallBudgetCosts) {
            _AddPriceColumn("COALESCE(a.sum_purchase,0)", "agreement_value", $"{Language.GetLang("LANG_AGREEMENT_VALUE")}{archAndTech}");
            if (lShowOptionCosts) {
                _AddPriceColumn("COALESCE(a.sum_option,0)", "agreement_value_option", $"{Language.GetLang("LANG_AGREEMENT_VALUE")}{option}");
                _AddPriceColumn("COALESCE(a.sum_purchase,0) + COALESCE(a.sum_option,0)", "agreement_value_sum", $"{Language.GetLang("LANG_AGREEMENT_VALUE")}{sum}");
            }
        }

        _AddCommonOrderCosts();

        // The owner derived table is comma-joined with no join condition. Each agreement group
        // therefore repeats once per owner row, plus once with a NULL owner name.
        this.cGetCostsQuery +=
           " FROM" + (lShowOwnerCosts ? " (select NULL AS name UNION all select * from article_room_owner) AS owner," : "") +
                  " agreement a JOIN supplier s USING (supplier_id) JOIN tender tend ON (a.tender_id = tend.tender_id) " +
           " \tLEFT JOIN purchase_occurrence po ON (a.tender_id = po.article_tender_id) " +
           " \tLEFT JOIN agreement_occurrence ao ON (ao.occurrence_id=po.occurrence_id AND ao.agreement_id = a.agreement_id AND ao.tender_id = a.tender_id) " +
           " \tLEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=ao.occurrence_id)  " +
           " \tLEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id) \t" +
           " \tLEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id) " +
           " \tLEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id) " +
           " \tLEFT JOIN order_occurrence oo ON (ao.occurrence_id=oo.occurrence_id) " +
           " \tLEFT JOIN addition_order_occurrence aoo ON (aoo.agreement_id=a.agreement_id AND aoo.tender_id = a.tender_id AND po.occurrence_id=aoo.occurrence_id) " +
           "\tLEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id) " +
           " WHERE tend.project_id = ? " +
           " GROUP BY a.agreement_id, a.tender_id, a.no, a.name, s.name " + (!lShowOwnerCosts ? "" : ", owner.name");

        // The agreement value expressions use a.sum_purchase and a.sum_option outside any
        // aggregate, so those columns join GROUP BY under the same flags that selected them.
        if (lShowManuallBudgetCosts) {
            this.cGetCostsQuery += ", a.sum_purchase ";
            if (lShowOptionCosts) {
                this.cGetCostsQuery += ", a.sum_option ";
            }
        }

        // Kept apart from cGetCostsQuery. Like GROUP BY, it gains owner.name only when the owner
        // column exists.
        this.cCostQueryOrderBy = " ORDER BY a.no, a.name" + (!lShowOwnerCosts ? "" : ", owner.name");

        base.BuildListView();
    }
}
