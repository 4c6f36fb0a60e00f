/*
 * Holds the setup shared by both purchase cache managers: the localized purchase name, no tab,
 * placement enabled, the purchase relation tables, and the agreement, offer, order, tender and
 * tender group data tables. Both subclasses read and invalidate the same tender window cache in
 * BaseAppData and differ only in their settings type, so invalidating through either one clears
 * the cache for both.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public abstract class PurchaseCommonCacheManager : DynamicCacheManager
    {
        protected PurchaseCommonCacheManager()
        {
            Name = Language.Language.GetLang("LANG_PURCHASE");
            DrawTab = false;
            UsePlacement = true;
            FlagRelation = "purchase_flag";
            GroupRelation = "purchase_group";
            GroupElementRelation = "purchase_group_element";
            FieldRelation = "purchase_field";
            DataDependantTables = new[]
                                  {
                                      "agreement_data", 
                                      "offer_data", 
                                      "order_data",
                                      "tender_data",
                                      "tender_group_data"
                                  };

            // Created last, so it receives the relation names set above.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_PURCHASE"); }
        }

        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.TenderWindowCache;
        }

        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateTenderWindowCache();
        }
    }
}
