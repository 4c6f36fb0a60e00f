using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Article = Torvoza.Galtenix.Classes.Item.Article;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Matches model instances to room article occurrences, article by article, using the model's
    /// articles and the database articles.
    /// </summary>
    public class MatchedArticlesCache : MatchedArticlesCache<RevitInstance, RevitArticle>
    {
        private IList<RevitArticle> articlesInModel;

        public MatchedArticlesCache(AttributeConfiguration articleConfiguration, IEnumerable<RevitArticle> articleInModel, IEnumerable<Article> articlesInDb) : base(articleConfiguration, articlesInDb) {
            // Copied to a list so that a lazy sequence is read once; Rebuild replaces it with a
            // fresh copy.
            this.articlesInModel = articleInModel as IList<RevitArticle> ?? articleInModel.ToList();
        }

        protected IEnumerable<RevitArticle> ArticlesInModel { get { return articlesInModel; } }

        public event Action OnInstancesInArticleMatched;

        /// <summary>
        /// Each instance and occurrence ends up in at most one group: under a linked article, under
        /// an article found only on one side, or in neither group.
        /// </summary>
        public override MatchedInstancesByArticleContainer<RevitInstance, RevitArticle> MatchInstances(AttributeConfiguration instancesConfig, IEnumerable<RevitInstance> instances, IEnumerable<RoomArticleOccurrence> occurrences) {
            // Working copies: items are removed as they are claimed, so what stays is unclaimed by
            // any linked article.
            var instancesWithoutArticle = instances.ToList();
            var occurrencesWithoutArticle = occurrences.ToList();

            // Trouver tous les articles qui enregistre et reload les article
            RevitArticleSyncManager revitArticleSyncManager = new RevitArticleSyncManager(ArticleConfiguration);
            // Article pairs are found first, because instances and occurrences are grouped by
            // article before they are matched to each other.
            SyncMatchResultBase<RevitArticle, Article> articleResult = revitArticleSyncManager.SyncMatch(ArticlesInGaltenix, ArticlesInModel, false);
            IList<LinkedItemBase<RevitArticle, Article>> linkedArticles = articleResult.Linked.ToList();

            // Trouver toutes les instances de chaque articles et les occurrences de chaque articles
            InstanceSyncManager revitInstanceSyncManager = new InstanceSyncManager(instancesConfig);
            var matchedInstances = new List<MatchedArticleInstancesContainer<RevitInstance, RevitArticle>>(); 
            // Instances are tied to an article by comparing their symbol with the key attribute of
            // the article configuration.
            var typeComparer = new ElementTypeComparer(ArticleConfiguration.ExternalAttributeKeyDefinition);
            foreach (var matchedArticle in linkedArticles)
            {
                // trouver les instances se rapportant à cet article
                var instancesInModelMatchingArticle = instancesWithoutArticle.Where(instance => typeComparer.Equals(instance.RevitElement.Symbol, matchedArticle.ExternalElement.RevitElement)).ToList();
                // supprimer ces instances de la liste (si plus d'un article à la même reference
                instancesInModelMatchingArticle.ForEach(instance => instancesWithoutArticle.Remove(instance));

                // trouver les occurrences se rapportant à cet article
                var occurrencesInModelMatchingArticle = occurrencesWithoutArticle.Where(occurrence => occurrence.ArticleId != null && occurrence.ArticleId.Value.Equals(matchedArticle.GaltenixItem.Id)).ToList();
                // supprimer ces occurrences de la liste (si plus d'un article à la même reference
                occurrencesInModelMatchingArticle.ForEach(occurrence => occurrencesWithoutArticle.Remove(occurrence));

                // A linked article with nothing in this room adds no group and raises no event.
                if (!instancesInModelMatchingArticle.Any() && !occurrencesInModelMatchingArticle.Any()) continue;

                // On a donc matché un ensemble d'instance avec un ensemble d'occurrences (qui se rapportent toutes évidement au même article
                // Matcher les instances avec leurs occurrences correspondantes
                IEnumerable<IMatchedGroupOfInstances<RevitInstance, RoomArticleOccurrence>> matchedInstancesForArticle = revitInstanceSyncManager.MatchGroupOfOccurrences(instancesInModelMatchingArticle, occurrencesInModelMatchingArticle, out var unmatchedInstancesForArticle, out var unmatchedOccurrencesForArticle);
                // Regrouper le tout (pour pouvoir ensuite matcher les occurrences non matché avec d'éventuelles instances et réciproquement)
                matchedInstances.Add(new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(matchedArticle, matchedInstancesForArticle) {
                    UnmatchedInstances = unmatchedInstancesForArticle,
                    UnmatchedOccurrences = unmatchedOccurrencesForArticle
                });

                // Raised once per article that produced a group, for example to show progress.
                OnInstancesInArticleMatched?.Invoke();
            }

            // Instances pour lesquelles il n'y a pas de match avec l'article (qui existe tout de meme dans le modele) (instances sans occurrence)
            var instancesOfUnmatchedArticles = articleResult.AllOnlyExternalApplication.Where(articleInModel => instancesWithoutArticle.Any(instance => typeComparer.Equals(instance.RevitElement.Symbol, articleInModel.RevitElement))).Select(articleInModel => new InstancesGroupedByArticle<RevitInstance, RevitArticle>(new[] { articleInModel }, instancesWithoutArticle.Where(instance => typeComparer.Equals(instance.RevitElement.Symbol, articleInModel.RevitElement)))).ToList();

            // Occurrences left over whose article exists only in the database are grouped by
            // article id; occurrences without an article id are never grouped.
            var occurrencesOfUnmatchedArticles = articleResult.AllOnlyGaltenix.Where(articleInGaltenix => occurrencesWithoutArticle.Any(occurrence => occurrence.ArticleId != null && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id))).Select(articleInGaltenix => new OccurrencesGroupedByArticle(articleInGaltenix, occurrencesWithoutArticle.Where(occurrence => occurrence.ArticleId != null && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id)))).ToList();

            return new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(matchedInstances){
                InstancesOfUnmatchedArticles = instancesOfUnmatchedArticles,
                OccurrencesOfUnmatchedArticles = occurrencesOfUnmatchedArticles
            };
        }

        public override MatchedArticlesCache<RevitInstance, RevitArticle> Rebuild(AttributeConfiguration newArticleConfig, IModelItemsProvider<RevitArticle> modelArticlesProvider)
        {
            // The model articles are read again first, so the rebuilt cache uses the current model
            // and the new configuration.
            articlesInModel = modelArticlesProvider.GetModelItems().ToList();
            return Rebuild(newArticleConfig);
        }
    }
}
