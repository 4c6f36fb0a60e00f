/*
 * Configures the dynamic cache manager for room surface treatment. It sets the table names of its
 * flags, groups, group elements and fields, the two data tables for rooms and standard rooms, and
 * which window cache of the app data it reads and invalidates.
 */
using Language = Languages.Language;
using Domain.DynGui;
using Frontend.WPF.Services;


namespace Desktop.Common.DynGui.Manager
{
    /// <summary>
    /// Room surface treatment (finishes) forms, drawn on tabs; the rooms' and standard rooms' values
    /// depend on their fields.
    /// </summary>
    public class RoomSurfaceTreatmentCacheManager : DynamicCacheManager
    {
        public RoomSurfaceTreatmentCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            Name = Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
            DrawTab = true;

            FlagRelation = "room_surface_treatment_flag";
            GroupRelation = "room_surface_treatment_group";
            GroupElementRelation = "room_surface_treatment_group_element";
            FieldRelation = "room_surface_treatment_field";
            DataDependantTables = new[] { "room_surface_treatment_data_room", "room_surface_treatment_data_std_room" };
            // Built from the relation names set just above; created before they were assigned, it
            // would receive whatever the properties held at that moment.
            EnableDisableManager = new EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        public override string ConfirmSavingCacheMessage => Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_COVERING");

        /// <summary>
        /// A new FinishesCacheSettings is created on each read of Settings.
        /// </summary>
        public override IDynCacheSettings Settings => new FinishesCacheSettings();

        public override WindowCache GetCache(IWindowCacheProvider appData) => appData.RoomSurfaceTreatmentWindowCache;
        public override void InvalidateCache(IWindowCacheManager appData) => appData.InvalidateRoomSurfaceTreatmentWindowCache();
    }
}
