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
        Derived = 3,
        CreatedDerivedFromStandards = Derived
    }
}
