/*
 * Configures the cache manager for the dynamic GUI stored in the rfp relation tables, named by the
 * localized RFP text. It shows a tab, lists the room, standard room and zone data tables, and maps
 * cache reads, invalidation and settings to the RDS members of BaseAppData.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class RdsCacheManager : DynamicCacheManager
    {
        public RdsCacheManager()
        {
            // UsePlacement and PlacementNotNull are not assigned here, unlike in the function
            // program and Midafen managers.
            Name = Language.Language.GetLang("LANG_RFP");
            DrawTab = true;
            FlagRelation = "rfp_flag";
            GroupRelation = "rfp_group";
            GroupElementRelation = "rfp_group_element";
            FieldRelation = "rfp_field";
            DataDependantTables = new[]
                                  {
                                      "rfp_data_room", 
                                      "rfp_data_std_room", 
                                      "rfp_data_zone"
                                  };

            // Created after the relation names, so it receives them.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }
        public override string ConfirmSavingCacheMessage
        {
            get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_RFP"); }
        }

        public override Domain.DynGui.IDynCacheSettings Settings
        {
            get { return new Domain.DynGui.RDSCacheSettings(); }
        }

        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.RdsWindowCache;
        }

        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateRdsWindowCache();
        }
    }
}
