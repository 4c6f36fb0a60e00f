/*
 * Sets up the cache manager for the Midafen dynamic GUI, which is stored in the tdb relation
 * tables. The constructor sets the localized name, shows a tab, requires placement and forbids
 * null placement, and lists the tdb data tables. The overrides tie it to the Midafen window cache
 * and settings in BaseAppData.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class MidafenCacheManager : DynamicCacheManager
    {
        public MidafenCacheManager()
        {
            Name = Language.Language.GetLang("LANG_MIDAFEN");
            DrawTab = true;
            UsePlacement = true;
            PlacementNotNull = true;
            FlagRelation = "tdb_flag";
            GroupRelation = "tdb_group";
            GroupElementRelation = "tdb_group_element";
            FieldRelation = "tdb_field";
            DataDependantTables = new[]
                                  {
                                      "tdb_data_component", 
                                      "tdb_data_standard_component", 
                                      "tdb_data_system",
                                  };

            // Must follow the relation assignments, because it is given their values at this
            // point.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_MIDAFEN"); }
        }

        public override Domain.DynGui.IDynCacheSettings Settings
        {
            // Each read creates new settings.
            get { return new Domain.DynGui.MidafenCacheSettings(); }
        }

        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.MidafenWindowCache;
        }

        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateMidafenWindowCache();
        }
    }
}
