/*
 * Configures the cache manager for the Systems dynamic GUI. The constructor gives it the localized
 * name, a tab, required and non-null placement, the system relation tables and the single
 * system_data table. The overrides route cache reads, invalidation and settings to the system
 * members of BaseAppData.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.DynGui.Manager
{
    /// <summary>
    /// Cache manager for the Systems
    /// </summary>
    public class SystemCacheManager : DynamicCacheManager
    {
        public SystemCacheManager()
        {
            Name = Language.Language.GetLang("LANG_SYSTEMS");
            DrawTab = true;
            UsePlacement = true;
            PlacementNotNull = true;
            FlagRelation = "system_flag";
            GroupRelation = "system_group";
            GroupElementRelation = "system_group_element";
            FieldRelation = "system_field";
            DataDependantTables = new[]
                                  {
                                      "system_data",
                                  };

            // Must come after the relation assignments, because the manager is built from their
            // current values.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_SYSTEMS"); }
        }

        public override Domain.DynGui.IDynCacheSettings Settings
        {
            // A fresh settings object is returned on every read.
            get { return new Domain.DynGui.SystemCacheSettings(); }
        }

        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.SystemWindowCache;
        }

        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateSystemWindowCache();
        }
    }
}
