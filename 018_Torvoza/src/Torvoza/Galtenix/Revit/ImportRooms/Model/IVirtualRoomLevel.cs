/*
 * A room level with an optional int id, a number, a name, a full number and a flag marking virtual
 * nodes.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IVirtualRoomLevel
    {
        int? Id { get; }
        string No { get; }
        string Name { get; }
        string FullNo { get; }
        bool IsVirtualNode { get; }
    }
}
