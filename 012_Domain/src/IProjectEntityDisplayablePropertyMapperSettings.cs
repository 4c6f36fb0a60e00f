using System.Collections.Generic;

namespace Domain
{
    /// <summary>
    /// What the project property pane shows beside the mapped project columns.
    /// </summary>
    public interface IProjectEntityDisplayablePropertyMapperSettings
    {
        IEnumerable<RoomFunctionStructureName> RoomFunctionStructureNames { get; }
        string GetMainRoomFunctionStructureName { get; }
        IEnumerable<RoomGroupType> RoomGroupTypesWithAreasEnabled { get; }
    }
}
