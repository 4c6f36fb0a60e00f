/*
 * Configures the dynamic form cache for reports. It is not drawn as a tab, leaves placement at the
 * base default and sets no dependent data tables. It uses report settings and the report slot of
 * the window cache.
 */
using Language = Languages.Language;
using Domain.DynGui;
using Frontend.WPF.Services;


namespace Desktop.Common.DynGui.Manager
{
    public class ReportCacheManager : DynamicCacheManager
    {
        public ReportCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            Name = Language.GetLang("LANG_REPORTS");
            DrawTab = false;

            FlagRelation = "report_flag";
            GroupRelation = "report_group";
            GroupElementRelation = "report_group_element";
            FieldRelation = "report_field";
            // Created after the relation names so it receives the values set above.
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage => Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_REPORT");

        public override IDynCacheSettings Settings => new ReportCacheSettings();

        public override WindowCache GetCache(IWindowCacheProvider appData) => appData.ReportWindowCache;
        public override void InvalidateCache(IWindowCacheManager appData) => appData.InvalidateReportWindowCache();
    }
}
