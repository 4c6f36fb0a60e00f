/*
 * Maps rows of log_room_view to room log entries that carry both the raw room id and the linked
 * room. It exposes them as properties with the room's own properties plus a translated source
 * column. That column uses the room source list, not the room template list.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Domain
{
    public class RoomLogEntry : LogEntryBase
    {
        public int RoomId { get; set; }
        public Room Room { get; internal set; }
    }

    public class RoomLogEntryMapper : LogEntryBaseMapper<RoomLogEntry>
    {
        public RoomLogEntryMapper() : base("log_room_view")
        {
            Value("room_id")
                .BindTo(x => x.RoomId)
                .WithLabelConstant("LANG_ROOM_ID")
                .AsReadOnly();

            BelongsTo<Room>("room_id")
                .BindTo(x => x.Room)
                .AsReadOnly();
        }
    }

    public class RoomLogEntryPropertyMapper : LogEntryBasePropertyMapper<RoomLogEntry>
    {
        /// <summary>
        /// Same id as the article log's source column, so both logs name their source property
        /// alike.
        /// </summary>
        public static readonly string SourceTextPropertyId = "source_text";

        public RoomLogEntryPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddRelatedMapper(x => x.Room, Language.Get("LANG_ROOM"));
            this.AddProperty(CreateSourceOptionsAttribute(SourceTextPropertyId, Language.Get("LANG_SOURCE"), LogSources.RoomLogSources), Language.Get("LANG_LOG"));
        }
    }
}
