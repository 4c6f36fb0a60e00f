/*
 * Room entity that adds RoomFile support and a debugger label to GenericRoom.
 */
using Infrastructure.ORM;
using System.Diagnostics;

namespace Domain
{
    [DebuggerDisplay("Room: Id = {Id}, FunctionNumberAndName = {FunctionNumberAndName}")]
    public class Room : GenericRoom, ISupportFile<RoomFile>
    {
    }
}
