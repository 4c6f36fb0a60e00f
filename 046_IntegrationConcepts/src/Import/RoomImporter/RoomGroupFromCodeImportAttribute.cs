/*
 * Builds the import attribute that sets a room's group of one group type from an imported value.
 * The constructor resolves the room's related property for that group type and attaches a
 * validator for that type. It also wires a converter that looks groups up by Name through a loader
 * limited to that group type, and supplies a factory for new groups of that type.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.ValueConverters;
using Integration.Concepts.Import.Validators;

namespace Integration.Concepts.Import.RoomImporter
{
    internal sealed class RoomGroupFromCodeImportAttribute : IImportAttribute
    {
        public RoomGroupFromCodeImportAttribute(RoomGroupType roomGroupType, IItemPropertyMapper<Room> propertyMapper, ISqlExecuter sqlExecuter)
        {
            AttributeDefinition = propertyMapper.GetExtraRelatedPropertyDefinition<Room, RoomGroup>(roomGroupType);
            Validator = new SetRoomGroupValidator(roomGroupType);

            var roomGroupMapper = DbItemMapperFactory.Instance.Get<RoomGroup>();

            // The group's Name property is the lookup key for both the loader and the converter.
            var codeDefinition = roomGroupMapper.GetProperty(e => e.Name);
            var roomGroupLoader =
                new ItemLoader<RoomGroup>(
                    codeDefinition,
                    DbItemBuilder<RoomGroup>.CreateInternal(roomGroupMapper, sqlExecuter))
                    .ApplyAlwaysFilter(DbFilter.For<RoomGroup>(w => w.Where(e => e.GroupType).IsEqualTo(roomGroupType)))
                    .CanEagerLoadAllExisting();

            // The factory stamps the group type on each group it creates, which keeps new groups
            // inside the loader's filtered set.
            Converter = new IdToItemConverterCreateNewItem<RoomGroup>(codeDefinition, roomGroupLoader, AttributeDefinition.Label, () => new RoomGroup { GroupType = roomGroupType }, sqlExecuter);
        }

        public AttributeDefinition AttributeDefinition { get; }

        public IImportValidator Validator { get; }

        public IImportValueConverter Converter { get; }

        public string LabelShort { get; }

        public string LabelLong { get; }
        /// <summary>
        /// StringId has a setter so the factory can assign it after construction.
        /// </summary>
        public string StringId { get; set; }
    }
}
