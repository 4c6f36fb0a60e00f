namespace Domain.Services.DynGUI
{
    /// <summary>
    /// The field data of a room's room data sheet (RDS), with the values derived from its template.
    /// </summary>
    public interface IRoomRdsFieldDataManager : IFieldDataManager
    {
        IDerivedFieldData[] GetAllDerivedData();
    }
}
