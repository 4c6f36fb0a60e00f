/*
 * Configures the dynamic form cache for systems. It is drawn as a tab, uses the system flag,
 * group, group element and field relations and has system_data as its only dependent table. Its
 * settings and the systems slot of the window cache come from the overrides.
 */
using Language = Languages.Language;
using Domain.DynGui;
using Frontend.WPF.Services;

namespace Desktop.Common.DynGui.Manager
{
    /// <summary>
    /// Form cache for systems. It sets PlacementNotNull on top of UsePlacement, as the MIDAFEN manager
    /// does. The function program manager enables placement without it.
    /// </summary>
    public class SystemCacheManager : DynamicCacheManager
    {
        public SystemCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            Name = Language.GetLang("LANG_SYSTEMS");
            DrawTab = true;
            UsePlacement = true;
            PlacementNotNull = true;

            FlagRelation = "system_flag";
            GroupRelation = "system_group";
            GroupElementRelation = "system_group_element";
            FieldRelation = "system_field";
            DataDependantTables = new[] { "system_data" };
            // Must follow the relation assignments, because the manager copies the names it
            // receives here.
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage => Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_SYSTEMS");
        /// <summary>
        /// Each read creates a new settings object.
        /// </summary>
        public override IDynCacheSettings Settings => new SystemCacheSettings();
        public override WindowCache GetCache(IWindowCacheProvider appData) => appData.SystemWindowCache;
        public override void InvalidateCache(IWindowCacheManager appData) => appData.InvalidateSystemWindowCache();
    }
}
