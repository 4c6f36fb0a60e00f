/*
 * Adapts the generic import of a classification from a code to rooms. It passes the classification
 * type, mapper and SQL executer to the base, then sets a room-specific validator.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.Validators;

namespace Integration.Concepts.Import.RoomImporter
{
    internal sealed class RoomClassificationFromCodeImportAttribute : ImportClassificationFromCodeImportAttribute<Room>
    {
        public RoomClassificationFromCodeImportAttribute(ClassificationType classificationType, IItemPropertyMapper<Room> propertyMapper, ISqlExecuter sqlExecuter) : base(classificationType, propertyMapper, sqlExecuter)
        {
            // This runs after the base constructor, so it overwrites any validator the base
            // assigned.
            Validator = new SetRoomClassificationValidator(classificationType);
        }
    }
}
