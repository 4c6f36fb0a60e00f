/*
 * Shared base for the purchase variants. It sets the purchase relations and five dependent data
 * tables, with no tab and with placement on. Subclasses supply only Settings, so every variant
 * reads and clears the same tender window cache.
 */
using Language = Languages.Language;
using Domain.DynGui;
using Frontend.WPF.Services;

namespace Desktop.Common.DynGui.Manager
{
    public abstract class PurchaseCommonCacheManager : DynamicCacheManager
    {
        protected PurchaseCommonCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            Name = Language.GetLang("LANG_PURCHASE");
            DrawTab = false;
            UsePlacement = true;
            FlagRelation = "purchase_flag";
            GroupRelation = "purchase_group";
            GroupElementRelation = "purchase_group_element";
            FieldRelation = "purchase_field";
            DataDependantTables = new[] { "agreement_data", "offer_data", "order_data", "tender_data", "tender_group_data" };
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage => Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_PURCHASE");
        /// <summary>
        /// Every purchase variant uses this one slot, so invalidating one variant invalidates the
        /// cache that all of them share.
        /// </summary>
        public override WindowCache GetCache(IWindowCacheProvider appData) => appData.TenderWindowCache;
        public override void InvalidateCache(IWindowCacheManager appData) => appData.InvalidateTenderWindowCache();
    }
}
