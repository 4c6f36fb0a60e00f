/*
 * Lists which stored source names each kind of log may carry and how each is shown. A LogSource
 * pairs a source relation name with a language constant whose text is looked up again on each read
 * of Label. LogSources fills its four fixed lists once, in the static constructor.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class LogSource
    {
        internal LogSource(string relationName, string labelConstant)
        {
            this.RelationName = relationName;
            LabelConstant = labelConstant;
        }

        public string RelationName { get; }
        public string LabelConstant { get; }
        public string Label => Language.GetLang(this.LabelConstant);
    }

    public sealed class LogSources
    {
        public static IReadOnlyCollection<LogSource> ArticleLogSources { get; }
        public static IReadOnlyCollection<LogSource> RoomLevelLogSources { get; }
        public static IReadOnlyCollection<LogSource> RoomLogSources { get; }
        public static IReadOnlyCollection<LogSource> RoomTemplateLogSources { get; }

        static LogSources()
        {
            ArticleLogSources = new List<LogSource>
            {
                new LogSource("article_table_version", "LANG_ARTICLE"),
                new LogSource("article_data_version", "LANG_ARTICLE_SPECIFICATION"),
                new LogSource("article_sub_article_version", "LANG_SUB_ARTICLE"),
                new LogSource("article_classification_version", "LANG_CLASSIFICATION")
            };

            RoomLogSources = new List<LogSource>
            {
                new LogSource("log_room", "LANG_ROOM"),
                new LogSource("log_rfp_data_room", "LANG_RFP"),
                new LogSource("log_article_room_quantity", "LANG_OCCURRENCE")
            };

            // Same as the room list except for the occurrence source name, which differs for room
            // templates.
            RoomTemplateLogSources = new List<LogSource> {
                new LogSource("log_room", "LANG_ROOM"),
                new LogSource("log_rfp_data_room", "LANG_RFP"),
                new LogSource("log_article_std_room_quantity", "LANG_OCCURRENCE")
            };

            // Room levels have no source names, so this list is empty.
            RoomLevelLogSources = new List<LogSource>();
        }
    }
}
