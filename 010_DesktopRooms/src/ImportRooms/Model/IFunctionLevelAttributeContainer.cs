/*
 * Exposes the external key attribute for a level, how its number and name are imported, and the
 * separator between them.
 */
using Integration.Concepts;

namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IFunctionLevelAttributeContainer
    {
        IExternalAttributeDefinition KeyAttribute { get; }

        RoomLevelAttributeImportOptions SeparateNumberAndNameMode { get; }

        string NumberAndNameSeparator { get; }
    }
}
