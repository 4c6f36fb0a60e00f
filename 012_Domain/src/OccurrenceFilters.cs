using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using System.Collections.Generic;
using System.Linq;

namespace Domain
{
  public static class OccurrenceFilters
  {
    /// <summary>
    /// Help for ArticleLevel filter. Occurrences that are system classified or are the base occurrence of a system.
    /// </summary>
    public static DbFilter GetIsSystemComponentFilter()
    {
      // Matches type-classified occurrences or any occurrence used as base of a system; null base
      // ids are excluded so the IN list stays exact.
      return DbFilter.For<Occurrence>(builder => builder
        .Where(o => o.IsTypeSystemClassified).IsTrue()
        .Or(o => o.Id)
        .In("(SELECT base_occurrence_id FROM system WHERE base_occurrence_id IS NOT NULL)"));
    }

    /// <summary>
    /// Occurrences that have no parent occurrence.
    /// </summary>
    public static DbFilter GetNoSubArticlesFilter()
    {
      return DbFilter.For<Occurrence>(builder => builder
        .Where(o => o.ParentOccurrenceId).IsNull());
    }

    public static DbFilter GetForArticles(IEnumerable<Article> articles)
    {
      return DbFilter.For<Occurrence>(f => f.Where(o => o.Article).In(articles));
    }

    public static DbFilter GetForArticleLevel(IEnumerable<ArticleLevel> levels)
    {
      DbFilter filter = ArticleFilters.ArticlesForArticleLevelFilter(levels);
      // Embeds the article-level filter as a subquery, copying its parameters into a new
      // dictionary so they bind in the outer query.
      return DbFilter.For<Occurrence>(f => f.Where(o => o.Article)
        .IsEqualToSubQuery($"ANY(ARRAY(SELECT article_id FROM article WHERE {filter.Query}))",
                           filter.Parameters.ToDictionary(key => key.Key, value => value.Value)));
    }

    public static DbFilter SystemComponentsInArticleLevelFilter(IEnumerable<ArticleLevel> levels)
    {
      DbFilter filter = ArticleFilters.ArticlesForArticleLevelFilter(levels);
      // Requires both the article-level match and being a system base occurrence; type-classified
      // occurrences alone do not match.
      return DbFilter.For<Occurrence>(f => f
        .Where(o => o.Article)
        .IsEqualToSubQuery($"ANY(ARRAY(SELECT article_id FROM article WHERE {filter.Query}))", filter.Parameters)
        .And(o => o.Id)
        .IsEqualToSubQuery("ANY(ARRAY(SELECT base_occurrence_id FROM system WHERE base_occurrence_id IS NOT NULL))"));
    }

    /// <summary>
    /// Gets DbFilter that matches all sub-occurrences of collection of given occurrences.
    /// </summary>
    /// <param name="occurrences">A collection of occurrences</param>
    /// <returns>DbFilter</returns>
    public static DbFilter GetSubOccurrences(IEnumerable<Occurrence> occurrences)
    {
      // Ids are joined straight into the SQL; an empty collection yields "IN ()", which is invalid
      // SQL, so callers must pass at least one occurrence.
      return DbFilter.For<Occurrence>(builder =>
      builder.Where(o => o.Id)
        .In("SELECT id FROM occurrence_subs WHERE parent IN (" + string.Join(",", occurrences.Select(o => o.Id)) + ")"));
    }
  }
}
