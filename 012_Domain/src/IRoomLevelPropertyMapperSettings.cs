/*
 * Supplies a room level property mapper with its window cache, level names and measurement fields.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain
{
    public interface IRoomLevelPropertyMapperSettings
    {
        WindowCache RoomLevelWindowCache { get; }
        IEnumerable<RoomFunctionStructureName> RoomLevelNames { get; }
        IEnumerable<RoomMeasurementField> RoomMeasurementFields { get; }
    }
}
