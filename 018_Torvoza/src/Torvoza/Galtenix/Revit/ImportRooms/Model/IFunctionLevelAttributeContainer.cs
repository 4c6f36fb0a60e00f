/*
 * Holds how function level attributes are read: the key attribute, whether the number, the name or
 * both are used, and the separator between number and name.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IFunctionLevelAttributeContainer
    {
        IExternalAttributeDefinition KeyAttribute { get; }

        RoomLevelAttributeImportOptions SeparateNumberAndNameMode { get; }

        string NumberAndNameSeparator { get; }
    }
}
