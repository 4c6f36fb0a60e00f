namespace Domain
{
    /// <summary>
    /// State of one equipment list in one room, stored as the int "type" of room_equipment_type
    /// (1 unique, 2 from template, 3 derived from template); a room without a row has NotCreated.
    /// </summary>
    public enum EquipmentStatus
    {
        NotCreated = 0,
        NotSet = NotCreated,
        None = NotCreated,
        Unique = 1,
        // 004's OccurrenceServiceCommonLogic after create_unique_equipment (EquipmentListTypeService loads Create there).
        CONNECTED = Unique,
        CreatedUnique = Unique,
        Create = Unique,
        Specified = Unique,
        FromTemplate = 2,
        StandardFromTemplate = FromTemplate,
        Standard = FromTemplate,
        CreatedStandard = FromTemplate,
        NotEvaluated = FromTemplate,
        Template = FromTemplate,
        PopulatedOnTemplate = FromTemplate,
        // The template's list, not the room's own: 010 RoomEquipmentListViewModel's notice "item list from
        // template", 062's finishes view model's read-only test (010's copy compares with Standard).
        Locked = FromTemplate,
        NotInRoom = FromTemplate,
        Derived = 3,
        CreatedDerivedFromStandards = Derived,
        // With PopulatedOnTemplate, the two lists a room takes from a template (004 SyncInstancesMethod).
        PopulatedOnSingleRoom = Derived
    }
}
