/*
 * Supplies a room template property mapper with group types, core fields, status and
 * classification types, equipment list types and the RDS cache.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain
{
    public interface IRoomTemplatePropertyMapperSettings
    {
        IEnumerable<RoomGroupType> RoomGroupTypes { get; }
        IEnumerable<RoomTemplateCoreField> CoreFields { get; }
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IEnumerable<EquipmentListType> EquipmentListTypes { get; }
        WindowCache RdsCache { get; }
        /// <summary>
        /// Works like the room version, but takes the selected templates.
        /// </summary>
        IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<RoomTemplate> selectedRoomTemplates, ClassificationType classificationType);
        /// <summary>
        /// Lists the room groups that belong to one group type.
        /// </summary>
        IEnumerable<RoomGroup> GetRoomGroupsForRoomGroupType(RoomGroupType groupType);
    }
}
