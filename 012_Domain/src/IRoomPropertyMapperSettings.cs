/*
 * Supplies a room property mapper with everything it reads: core fields, classification and status
 * types, a depth helper, the RDS window cache, equipment list types and categories, group types,
 * level names, measurement fields and composite attributes.
 */
using System.Collections.Generic;
using Domain.CompositeAttributes;
using Domain.DynGui;

namespace Domain
{
    public interface IRoomPropertyMapperSettings
    {
        IEnumerable<RoomCoreField> RoomCoreFields { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IClassificationDepthHelper ClassificationDepthHelper { get; }
        /// <summary>
        /// Status types use the same ClassificationType type as ClassificationTypes.
        /// </summary>
        IEnumerable<ClassificationType> StatusTypes { get; }
        WindowCache RdsCache { get; }
        IEnumerable<EquipmentListType> EquipmentListTypes { get; }
        IEnumerable<EquipmentListCategory> EquipmentListCategories { get; }
        IEnumerable<RoomGroupType> RoomGroupTypes { get; }
        IEnumerable<RoomFunctionStructureName> RoomLevelNames { get; }
        IEnumerable<RoomMeasurementField> RoomMeasurementFields { get; }
        IEnumerable<CompositeAttribute> CompositeAttributes { get; }
        /// <summary>
        /// Takes the selected rooms as well as the type, so the offered entries can vary with the
        /// selection.
        /// </summary>
        IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<GenericRoom> selectedRooms, ClassificationType classificationType);
    }
}
