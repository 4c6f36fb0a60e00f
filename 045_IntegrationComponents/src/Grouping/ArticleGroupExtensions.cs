/*
 * Classifies a set of linked instance occurrences by article. It first resolves the set's modelled
 * article and its planned articles, then decides from those two results whether the set is
 * modelled-only, planned-only or linked. The factory and the group constructors both call these
 * predicates, so the same classification picks the group type and then validates it.
 */
using Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Grouping
{
    public static class ArticleGroupExtensions
    {
        public static IModelledArticle GetModelledArticle(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // Prefers a non-empty article from the modelled side, then the modelled article linked
            // from the planned side. Failing both, it returns a new empty ModelledArticleInfo, so
            // the result is never null.
            return links.Select(g => g.Modelled.Article.Modelled).FirstOrDefault(ma => !ma.IsEmpty())
                ?? links.Select(g => g.Planned.Article.Modelled).FirstOrDefault(ma => !ma.IsEmpty()) 
                ?? new ModelledArticleInfo();
        }

        // This is to create a list for ALL plannedArticles, even those that are not linked/modelled yet
        public static IEnumerable<IPlannedArticle> GetPlannedArticles(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // Empty planned articles are kept in the list, so callers must test each with IsEmpty
            // rather than count the list.
            return links.Select(g => g.Planned.Article.Planned).Union(links.Select(g => g.Modelled.Article.Planned)).Distinct().ToList();
        }
        
        public static bool IsLinkedArticleGroup(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return !links.IsModelledOnlyArticleGroup() && (!links.IsPlannedOnlyArticleGroup());
        }

        public static bool IsLinkedWithArticleMismatch(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.Any(r => r.ArticleStatus == RelationshipStatus.LinkedWithMismatch);
        }

        public static bool IsLinkedWithArticleMatch(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // All is true for an empty sequence, while IsLinkedWithArticleMismatch is false for
            // one.
            return links.All(r => r.ArticleStatus == RelationshipStatus.Linked);
        }
        
        public static bool IsModelledOnlyArticleGroup(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return !links.GetModelledArticle().IsEmpty() && links.GetPlannedArticles().All(p => p.IsEmpty());
        }

        public static bool IsPlannedOnlyArticleGroup(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // This cannot hold together with IsModelledOnlyArticleGroup: one needs the modelled
            // article empty, the other needs it non-empty.
            return links.GetModelledArticle().IsEmpty() && links.GetPlannedArticles().Any(p => !p.IsEmpty());
        }
    }
}
