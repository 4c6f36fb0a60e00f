/*
 * Splits ArchiCAD object instances and planned occurrences by Galtenix article. Instances are
 * first matched to articles, using the article configuration. For each matched article, the
 * occurrences that carry its article id are collected, and the instances and occurrences are
 * paired by the injected occurrence matcher. Whatever is left is reported separately: unmatched
 * real instances grouped by their article key value, and Galtenix-only articles that still have
 * occurrences pointing at them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class MatchedArticlesCache : MatchedArticlesCache<ACObjectItem, ACObjectItem>
    {
        /// <summary>
        /// The matcher is created per MatchInstances call from the instance configuration passed
        /// in, not from the article configuration.
        /// </summary>
        private readonly Func<IAttributeConfigurationExtended, ICanMatchOccurrences<ACObjectItem>> buildOccurrenceMatcher;

        public MatchedArticlesCache(IAttributeConfigurationExtended articleConfiguration, IEnumerable<Article> articlesInGaltenix, Func<IAttributeConfigurationExtended, ICanMatchOccurrences<ACObjectItem>> buildOccurrenceMatcher) : base(articleConfiguration, articlesInGaltenix)
        {
            this.buildOccurrenceMatcher = buildOccurrenceMatcher;
        }

        /// <summary>
        /// Raised once for each article group that is added to the result, so that callers can
        /// track progress.
        /// </summary>
        public event Action OnInstancesInArticleMatched;

        public override MatchedInstancesByArticleContainer<ACObjectItem, ACObjectItem> MatchInstances(IAttributeConfigurationExtended instancesConfig, IEnumerable<ACObjectItem> instances, IEnumerable<IAmPlannedOccurrence> occurrences)
        {
            // This copy is reduced as instances get matched. The separate copy below stays intact
            // for the article matcher.
            var instancesWithoutArticle = instances.ToList();
            var instancesWithoutArticleMatcher = instancesWithoutArticle.ToList();
            var occurrencesWithoutArticle = occurrences.ToList();

            var articleBuilder = new Matcher<ACObjectItem, Article>(ArticleConfiguration);
            // The Linked results pair Galtenix articles with their external instances. The two
            // "only" sets hold the articles and instances that found no counterpart.
            var matchResult = articleBuilder.Match(ArticlesInGaltenix, instancesWithoutArticleMatcher);

            var linkedToArticles = matchResult.Linked;
            var occurrenceMatcher = buildOccurrenceMatcher(instancesConfig);

            var instancesGroupedByArticle = new List<MatchedArticleInstancesContainer<ACObjectItem, ACObjectItem>>();
            foreach (var matchedArticle in linkedToArticles)
            {
                // match instances
                var matchedInstancesForArticle = matchedArticle.ExternalElements.ToList();
                matchedInstancesForArticle.ForEach(matchedInstance => instancesWithoutArticle.Remove(matchedInstance));
                // Only occurrences whose ArticleId equals the article's Id are taken. Occurrences
                // with a null ArticleId are never assigned here and stay in the leftover list.
                var matchedOccurrencesForArticle = occurrencesWithoutArticle
                    .Where(occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(matchedArticle.GaltenixItem.Id)).ToList();
                // Removal guarantees that each occurrence is assigned to at most one article
                // group.
                matchedOccurrencesForArticle.ForEach(occurrence => occurrencesWithoutArticle.Remove(occurrence));
                // An article with neither instances nor occurrences produces no group and no
                // event.
                if (matchedInstancesForArticle.Any() || matchedOccurrencesForArticle.Any())
                {
                    IEnumerable<ACObjectItem> unmatchedInstances = null;
                    IEnumerable<IAmPlannedOccurrence> unmatchedOccurrences = null;
                    // Pairing happens within the article only. Any instances and occurrences left
                    // unpaired are kept on the container instead of being dropped.
                    var matchResultInstances = occurrenceMatcher.MatchGroupOfOccurrences(matchedInstancesForArticle, matchedOccurrencesForArticle, out unmatchedInstances, out unmatchedOccurrences);
                    instancesGroupedByArticle.Add(new MatchedArticleInstancesContainer<ACObjectItem, ACObjectItem>(matchedArticle, matchResultInstances)
                    {
                        UnmatchedInstances = unmatchedInstances,
                        UnmatchedOccurrences = unmatchedOccurrences
                    });
                    OnInstancesInArticleMatched?.Invoke();
                }
            }

            // these will be real instances whose article could not be matched. 
            var realInstancesOfUnmatchedArticles = matchResult.AllOnlyExternalApplication.Intersect(instancesWithoutArticle).GroupBy(article => article.GetElementValue(ArticleConfiguration.ExternalAttributeKeyDefinition).Value)
                .Select(groupOfArticles => new InstancesGroupedByArticle<ACObjectItem, ACObjectItem>(groupOfArticles, groupOfArticles)).ToList();

            // these will be virtual instances whose occurrences article could not be matched. 
            var virtualInstancesOfUnmatchedArticles = matchResult.AllOnlyGaltenix.Where(articleInGaltenix => occurrencesWithoutArticle.Any(occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id))).Select(
                    articleInGaltenix => new OccurrencesGroupedByArticle(articleInGaltenix, occurrencesWithoutArticle.Where(occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id))))
                .ToList();

            // Real unmatched instances are those the matcher flagged as external-only that were
            // also never removed, grouped by their article key attribute value. Virtual entries
            // are Galtenix-only articles with at least one leftover occurrence. Example: if
            // only-Galtenix article 7 still has two occurrences with ArticleId 7, it appears once
            // with both of them.
            return new MatchedInstancesByArticleContainer<ACObjectItem, ACObjectItem>(instancesGroupedByArticle)
            {
                InstancesOfUnmatchedArticles = realInstancesOfUnmatchedArticles,
                OccurrencesOfUnmatchedArticles = virtualInstancesOfUnmatchedArticles
            };
        }
    }
}
