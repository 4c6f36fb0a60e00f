/*
 * Builds filters that limit existing-equipment queries by linked article: to a given set of
 * articles, or to articles whose level is a given level or one of its children in a tree helper
 * table. The level filter is built in two stages. A raw SQL condition with a named parameter comes
 * first, and its text and parameters are then embedded in a subquery on the equipment's article
 * column.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;

using Equipment = Domain.ExistingEquipment;
using Article = Domain.Article;

namespace Domain
{
    /// <summary>
    /// Filters for the <see cref="ExistingEquipment"/> class.
    /// </summary>
    public static class ExistingEquipmentFilters
    {
        /// <summary>
        /// Gets a filter for the all items of the given articles.
        /// </summary>
        /// <param name="articles">The articles.</param>
        /// <returns>A filter.</returns>
        public static DbFilter GetForArticles(IEnumerable<Article> articles)
        {
            return DbFilter.For<Equipment>(builder =>
            {
                return builder.Where(e => e.Article).In(articles);
            });
        }

        public static DbFilter GetForArticleLevels(ArticleLevel articleLevel)
        {
            // The OR clause also matches the level itself, so articles directly on the given level
            // are included.
            var filterArticles = new DbFilter(
                query: $"article.level_id IN (SELECT child_id FROM article_func_structure_tree_helper WHERE parent_id=:parent) OR article.level_id=:parent",
                parameters: new ParamDictionary
                {
                    { "parent",articleLevel.Id }
                });

            return DbFilter.For<Equipment>(builder =>
            {
                // The parameters go into a plain dictionary, so ":parent" in the embedded query
                // still resolves.
                return builder.Where(e => e.Article)
                .IsEqualToSubQuery($"ANY(ARRAY(SELECT article_id FROM article WHERE {filterArticles.Query}))",filterArticles.Parameters.ToDictionary(key => key.Key,value => value.Value));
            });
        }
    }
}
