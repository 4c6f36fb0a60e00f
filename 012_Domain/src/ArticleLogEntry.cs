/*
 * Extends the common log entry with the article it concerns. It maps rows of log_article to
 * ArticleLogEntry and exposes them as properties, together with the article's own properties and a
 * translated source column.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System.Collections.Generic;

namespace Domain
{
    public class ArticleLogEntry : LogEntryBase
    {
        public int ArticleId { get; set; }
        public Article Article { get; internal set; }
    }

    public class ArticleLogEntryMapper : LogEntryBaseMapper<ArticleLogEntry>
    {
        public ArticleLogEntryMapper() : base("log_article")
        {
            Value("article_id")
                .BindTo(x => x.ArticleId)
                .WithLabelConstant("LANG_ARTICLE_ID")
                .AsReadOnly();

            // This reads the same article_id column as above: once as the raw number and once as
            // the linked article object.
            BelongsTo<Article>("article_id")
                .BindTo(x => x.Article)
                .AsReadOnly();
        }
    }

    public class ArticleLogEntryPropertyMapper : LogEntryBasePropertyMapper<ArticleLogEntry>
    {
        public static readonly string SourceTextPropertyId = "source_text";

        public ArticleLogEntryPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddRelatedMapper(x => x.Article, Language.Get("LANG_ARTICLE"));
            // Adds the computed source_text column, which turns the stored source relation name
            // into one of the four article source labels.
            this.AddProperty(CreateSourceOptionsAttribute(SourceTextPropertyId, Language.Get("LANG_SOURCE"), LogSources.ArticleLogSources), Language.Get("LANG_LOG"));
        }
    }
}
