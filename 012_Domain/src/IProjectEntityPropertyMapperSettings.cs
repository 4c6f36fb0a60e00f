/*
 * Supplies a project entity property mapper with the caches, names, fields and group types it
 * reads.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain
{
    public interface IProjectEntityPropertyMapperSettings
    {
        WindowCache FunctionProgramCache { get; }
        IEnumerable<RoomFunctionStructureName> RoomFunctionStructureNames { get; }
        /// <summary>
        /// A property despite its Get prefix; it yields a single name, not a list.
        /// </summary>
        string GetMainRoomFunctionStructureName { get; }
        IEnumerable<RoomMeasurementField> RoomMeasurementFields { get; }
        IEnumerable<RoomGroupType> RoomGroupTypesWithAreasEnabled { get; }
    }
}
