/*
 * Supplies room level mappers with the room level names to show.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IRoomLevelDisplayablePropertyMapperSettings
    {
        IEnumerable<RoomFunctionStructureName> RoomLevelNames { get; }
    }
}
