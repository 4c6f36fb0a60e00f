/*
 * Builds a database filter that leaves out template occurrences whose source table is
 * article_sub_article.
 */
using Infrastructure.ORM;

namespace Domain
{
    public static class TemplateOccurrenceFilters
    {
        public static DbFilter GetNoSubArticlesFilter()
        {
            return DbFilter.For<TemplateOccurrence>(builder => builder.Where(to => to.Source).IsNotEqualTo("article_sub_article"));
        }
    }
}
