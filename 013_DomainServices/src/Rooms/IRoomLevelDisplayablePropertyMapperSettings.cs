/*
 * Exposes the RoomFunctionStructureName entries available as room level names.
 */
namespace Domain.Services.Rooms
{
    using Domain;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IRoomLevelDisplayablePropertyMapperSettings
    {
        IEnumerable<RoomFunctionStructureName> RoomLevelNames { get; }
    }
}
