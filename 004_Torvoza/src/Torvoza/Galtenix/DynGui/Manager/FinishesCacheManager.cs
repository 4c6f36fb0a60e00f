/*
 * Configures the generic dynamic-cache manager for room surface treatments. It sets the localized
 * tab name and the names of the flag, group, group-element and field relations, plus the two room
 * data tables that depend on them. The cache itself lives in BaseAppData, and this manager only
 * points to it and invalidates it.
 */
using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class FinishesCacheManager : DynamicCacheManager
    {
        public FinishesCacheManager()
        {
            Name = Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
            DrawTab = true;
            FlagRelation = "room_surface_treatment_flag";
            GroupRelation = "room_surface_treatment_group";
            GroupElementRelation = "room_surface_treatment_group_element";
            FieldRelation = "room_surface_treatment_field";
            DataDependantTables = new[] { "room_surface_treatment_data_room", "room_surface_treatment_data_std_room" };
            // Must come after the relation names are assigned, because it receives their values.
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_COVERING"); }
        }

        public override IDynCacheSettings Settings
        {
            // Each access returns a new settings object.
            get { return new FinishesCacheSettings(); }
        }

        public override WindowCache GetCache(BaseAppData appData)
        {
            return appData.FinishesWindowCache;
        }

        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateFinishesWindowCache();
        }
    }
}
