using Language = Languages.Language;
using Domain.DynGui;
using Frontend.WPF.Services;

namespace Desktop.Common.DynGui.Manager
{
    /// <summary>
    /// Form cache for the RFP area. Unlike the function program, system and MIDAFEN managers, it
    /// leaves UsePlacement and PlacementNotNull at the base class values.
    /// </summary>
    public class RdsCacheManager : DynamicCacheManager
    {
        public RdsCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            Name = Language.GetLang("LANG_RFP");
            DrawTab = true;

            FlagRelation = "rfp_flag";
            GroupRelation = "rfp_group";
            GroupElementRelation = "rfp_group_element";
            FieldRelation = "rfp_field";
            DataDependantTables = new[] { "rfp_data_room", "rfp_data_std_room", "rfp_data_zone" };
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage => Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_RFP");
        /// <summary>
        /// The settings type is named RDSCacheSettings, not RdsCacheSettings.
        /// </summary>
        public override IDynCacheSettings Settings => new RDSCacheSettings();
        public override WindowCache GetCache(IWindowCacheProvider appData) => appData.RdsWindowCache;
        public override void InvalidateCache(IWindowCacheManager appData) => appData.InvalidateRdsWindowCache();
    }
}
