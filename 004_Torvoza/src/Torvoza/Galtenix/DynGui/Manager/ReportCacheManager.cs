/*
 * Configures the cache manager for report dynamic GUIs. It sets the localized reports name, draws
 * no tab and uses the report relation tables, and it ties cache access, invalidation and settings
 * to the report members of BaseAppData.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class ReportCacheManager : DynamicCacheManager
    {
        public ReportCacheManager()
        {
            Name = Language.Language.GetLang("LANG_REPORTS");
            DrawTab = false;
            FlagRelation = "report_flag";
            GroupRelation = "report_group";
            GroupElementRelation = "report_group_element";
            // No placement flags and no data dependant tables are assigned for reports.
            FieldRelation = "report_field";

            // Created after the relation names, so it receives them.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_REPORT"); }
        }

        public override Domain.DynGui.IDynCacheSettings Settings
        {
            get { return new Domain.DynGui.ReportCacheSettings(); }
        }

        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.ReportWindowCache;
        }

        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateReportWindowCache();
        }
    }
}
