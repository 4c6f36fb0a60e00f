/*
 * Assigns model instances and database occurrences to articles. First, model articles are linked
 * to Galtenix articles by RevitArticleSyncManager. Then each linked pair claims the instances
 * whose element type matches its model article under the external-key comparer. It also claims the
 * occurrences whose ArticleId equals its Galtenix Id, and those are grouped by the instance
 * comparer. Claimed items leave shared working lists, so each lands with at most one linked
 * article. Leftovers are grouped under articles that exist only in the model or only in Galtenix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class MatchedArticlesCache : MatchedArticlesCache<RevitInstance, RevitArticle>
    {
        /// <summary>
        /// Held as a list so it can be enumerated repeatedly; replaced wholesale by Rebuild.
        /// </summary>
        IList<RevitArticle> articlesInModel;

        public MatchedArticlesCache(
            IAttributeConfigurationPersisted articleConfiguration,
            IEnumerable<RevitArticle> articleInModel,
            IEnumerable<Article> articlesInDb)
            : base(articleConfiguration, articlesInDb)
        {
            // Reuses the sequence when it already is an IList, otherwise materializes it once.
            this.articlesInModel = articleInModel as IList<RevitArticle> ?? articleInModel.ToList();
        }

        /// <summary>
        /// Raised after each linked article that received at least one instance or occurrence has
        /// its container added; it carries no argument identifying the article.
        /// </summary>
        public event Action OnInstancesInArticleMatched;

        protected IEnumerable<RevitArticle> ArticlesInModel
        {
            get { return this.articlesInModel; }
        }

        public override MatchedInstancesByArticleContainer<RevitInstance, RevitArticle> MatchInstances(
            IAttributeConfigurationPersisted instancesConfig,
            IEnumerable<RevitInstance> instances,
            IEnumerable<IArticleOccurrence> occurrences)
        {
            // Working copies: matches are removed from them, and whatever remains after the loop
            // feeds the unmatched-article groups.
            var instancesWithoutArticle = instances.ToList();
            var occurrencesWithoutArticle = occurrences.ToList();

            RevitArticleSyncManager articleInModelMatcher = new RevitArticleSyncManager(ArticleConfiguration);
            var articleMatchResult = articleInModelMatcher.SyncMatch(ArticlesInGaltenix, ArticlesInModel, false);
            var matchedArticles = articleMatchResult.Linked.ToList();

            // The selector ignores the occurrence, so every comparison uses the instance
            // configuration.
            InstanceSyncManager<IArticleOccurrence> comparer = new InstanceSyncManager<IArticleOccurrence>(instancesConfig,
               x => instancesConfig);

            var matchedInstancesOfMatchedArticles = new List<MatchedArticleInstancesContainer<RevitInstance, RevitArticle>>();
            ElementParameterComparer elementParameterComparer = new ElementParameterComparer(ArticleConfiguration.ExternalAttributeKeyDefinition);
            foreach (var matchedArticle in matchedArticles)
            {
                var instancesOfArticle = instancesWithoutArticle
                    .Where(instance => elementParameterComparer.Equals(instance.ElementType.RevitElement, matchedArticle.ExternalElement.RevitElement))
                    .ToList();
                // Removal keeps a later linked article from claiming the same instance; ToList
                // above is needed because the list cannot be changed while the Where is still
                // enumerating it.
                instancesOfArticle.ForEach(instance => instancesWithoutArticle.Remove(instance));

                // Occurrences without an ArticleId are skipped here and in the unmatched groups
                // below, so they appear nowhere in the result.
                var occurencesOfArticle = occurrencesWithoutArticle
                    .Where(occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(matchedArticle.GaltenixItem.Id))
                    .ToList();
                occurencesOfArticle.ForEach(occurrence => occurrencesWithoutArticle.Remove(occurrence));

                // A linked article that claims nothing gets no container, so the result lists only
                // linked articles with instances or occurrences.
                if (instancesOfArticle.Any() || occurencesOfArticle.Any())
                {
                    IEnumerable<RevitInstance> unmatchedInstances;
                    IEnumerable<IArticleOccurrence> unmatchedOccurrences;
                    // Instances and occurrences that the grouper cannot pair come back through the
                    // out parameters and are stored on the container.
                    var matchedGroupsOfInstances = comparer.MatchGroupOfOccurrences(instancesOfArticle, occurencesOfArticle,
                        out unmatchedInstances, out unmatchedOccurrences, new InstancesGrouperByParams<RevitInstance, IArticleOccurrence>());

                    matchedInstancesOfMatchedArticles.Add(new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(matchedArticle, matchedGroupsOfInstances)
                    {
                        UnmatchedInstances = unmatchedInstances,
                        UnmatchedOccurrences = unmatchedOccurrences,
                    });

                    if (OnInstancesInArticleMatched != null)
                        OnInstancesInArticleMatched();
                }
            }

            // A model-only article gets a group only if some leftover instance matches it. An
            // instance equal under the comparer to two model-only articles appears in both groups.
            var instancesOfUnmatchedArticles = articleMatchResult.AllOnlyExternalApplication
                .Where(articleInModel => instancesWithoutArticle
                    .Any(instance => elementParameterComparer.Equals(instance.ElementType.RevitElement, articleInModel.RevitElement)))
                .Select(articleInModel => new InstancesGroupedByArticle<RevitInstance, RevitArticle>(new[] { articleInModel },
                    instancesWithoutArticle.Where(instance => elementParameterComparer.Equals(instance.ElementType.RevitElement, articleInModel.RevitElement)))).ToList();

            // A Galtenix-only article gets a group only if some leftover occurrence carries its
            // Id.
            var occurrencesOfUnmatchedArticles = articleMatchResult.AllOnlyGaltenix
                .Where(articleInGaltenix => occurrencesWithoutArticle.Any(occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id)))
                .Select(articleInGaltenix => new OccurrencesGroupedByArticle(articleInGaltenix,
                    occurrencesWithoutArticle.Where(occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id)))).ToList();

            return new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(matchedInstancesOfMatchedArticles)
            {
                InstancesOfUnmatchedArticles = instancesOfUnmatchedArticles,
                OccurrencesOfUnmatchedArticles = occurrencesOfUnmatchedArticles,
            };
        }

        /// <summary>
        /// Replaces the model articles first, then delegates to the Rebuild overload that takes
        /// only the new configuration.
        /// </summary>
        public override MatchedArticlesCache<RevitInstance, RevitArticle> Rebuild(AttributeConfiguration newArticleConfig,
            Addins.OccurrenceSync.Model.IModelItemsProvider<RevitArticle> modelArticlesProvider)
        {
            articlesInModel = modelArticlesProvider.GetModelItems().ToList();
            return Rebuild(newArticleConfig);
        }
    }
}
