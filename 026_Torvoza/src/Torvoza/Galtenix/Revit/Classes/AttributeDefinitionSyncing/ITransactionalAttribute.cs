namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    /// <summary>
    /// Marks a custom attribute whose value is worked out from the model inside a transaction
    /// (RoomNetWallAreaDefinition reads the room's boundary walls and their inserts).
    /// </summary>
    public interface ITransactionalAttribute
    {
    }
}
