/*
 * Builds a product filter that keeps only products whose article is one of the articles matched by
 * the article-level filter. The article filter's SQL condition and parameters are embedded in an
 * ANY(ARRAY(SELECT ...)) subquery.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Domain.Services.Products
{
    public static class ProductFilters
    {
        public static DbFilter GetProductsInArticleLevelFilter(IEnumerable<ArticleLevel> levels)
        {
            var filter = ArticleFilters.ArticlesForArticleLevelFilter(levels);

            return DbFilter.For<Product>(f => f.Where(p => p.Article).IsEqualToSubQuery(
                string.Format("ANY(ARRAY(SELECT article_id FROM article WHERE {0}))", filter.Query), filter.Parameters));
        }
    }
}
