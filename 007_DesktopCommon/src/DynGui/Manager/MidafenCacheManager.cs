using Language = Languages.Language;
using Domain.DynGui;
using Frontend.WPF.Services;

namespace Desktop.Common.DynGui.Manager
{
    /// <summary>
    /// The table prefix is tdb_, while the title and cache slot use the MIDAFEN name. Keep both in
    /// mind when searching for this area's tables.
    /// </summary>
    public class MidafenCacheManager : DynamicCacheManager
    {
        public MidafenCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            Name = Language.GetLang("LANG_MIDAFEN");
            DrawTab = true;
            UsePlacement = true;
            PlacementNotNull = true;

            FlagRelation = "tdb_flag";
            GroupRelation = "tdb_group";
            GroupElementRelation = "tdb_group_element";
            FieldRelation = "tdb_field";
            DataDependantTables = new[] { "tdb_data_component", "tdb_data_standard_component", "tdb_data_system" };
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage => Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_MIDAFEN");
        public override IDynCacheSettings Settings => new MidafenCacheSettings();
        public override WindowCache GetCache(IWindowCacheProvider appData) => appData.MidafenWindowCache;
        public override void InvalidateCache(IWindowCacheManager appData) => appData.InvalidateMidafenWindowCache();
    }
}
