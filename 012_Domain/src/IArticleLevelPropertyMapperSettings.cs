/*
 * Read-only settings for the article level mappings: view filters, classification types and
 * responsibilities in one contract, and group names and sub-article categories in the other.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IArticleLevelPropertyMapperSettings
    {
        IEnumerable<ArticleViewFilterType> ArticleViewFilters { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IEnumerable<Responsibility> Responsibilities { get; }
    }

    /// <summary>
    /// The choices the article level property pane offers.
    /// </summary>
    public interface IArticleLevelDisplayablePropertyMapperSettings
    {
        IEnumerable<ArticleGroupName> ArticleGroupNames { get; }
        IEnumerable<SubArticleCategory> SubArticleCategories { get; }
    }
}
