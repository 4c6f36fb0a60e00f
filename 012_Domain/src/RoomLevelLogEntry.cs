/*
 * Maps rows of log_room_function_structure_view to room level log entries, reading level_id both
 * as a number and as the linked room level. It adds the room level's properties to the common log
 * properties. No source column is added, and the room level source list is empty.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Domain
{
    public class RoomLevelLogEntry : LogEntryBase
    {
        public RoomLevel RoomLevel { get; internal set; }
        public int RoomLevelId { get; set; }
    }

    public class RoomLevelLogEntryMapper : LogEntryBaseMapper<RoomLevelLogEntry>
    {
        public RoomLevelLogEntryMapper() : base("log_room_function_structure_view")
        {
            Value("level_id")
                .BindTo(x => x.RoomLevelId)
                .WithLabelConstant("LANG_ID")
                .AsReadOnly();

            BelongsTo<RoomLevel>("level_id")
                .BindTo(x => x.RoomLevel)
                .AsReadOnly();
        }
    }

    public class RoomLevelLogEntryPropertyMapper : LogEntryBasePropertyMapper<RoomLevelLogEntry>
    {
        public RoomLevelLogEntryPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddRelatedMapper(x => x.RoomLevel, Language.Get("LANG_ROOMLEVEL"));
        }
    }
}
