/*
 * Maps log entries for room templates from "log_standard_room_view". The property mapper exposes
 * the related template's properties and a source attribute whose options come from LogSources.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class RoomTemplateLogEntry : LogEntryBase
	{
		public int RoomTemplateId { get; set; }

		public RoomTemplate RoomTemplate { get; internal set; }
	}


	public class RoomTemplateLogEntryMapper : LogEntryBaseMapper<RoomTemplateLogEntry>
	{
		public RoomTemplateLogEntryMapper() : base("log_standard_room_view")
		{
			// The standard_room_id column is bound twice: here as a plain id value, and below as
			// the relation to RoomTemplate. Both are marked read-only.
			Value("standard_room_id").BindTo(x => x.RoomTemplateId).WithLabelConstant("LANG_TEMPLATE_ID").AsReadOnly();

			BelongsTo<RoomTemplate>("standard_room_id").BindTo(x => x.RoomTemplate).AsReadOnly();
		}
	}



	public class RoomTemplateLogEntryPropertyMapper : LogEntryBasePropertyMapper<RoomTemplateLogEntry>
	{
		public static readonly string SourceTextPropertyId = "source_text";

		public RoomTemplateLogEntryPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
		{
			// Adds the properties of the related RoomTemplate under the translated
			// LANG_STANDARD_ROOM label.
			AddRelatedMapper(x => x.RoomTemplate, Language.Get("LANG_STANDARD_ROOM"));

			// Adds an options attribute with id "source_text" whose choices are
			// LogSources.RoomTemplateLogSources. The translated LANG_LOG text is passed as the
			// second argument.
			AddProperty(CreateSourceOptionsAttribute(SourceTextPropertyId, Language.Get("LANG_SOURCE"), LogSources.RoomTemplateLogSources), Language.Get("LANG_LOG"));
		}
	}
}
