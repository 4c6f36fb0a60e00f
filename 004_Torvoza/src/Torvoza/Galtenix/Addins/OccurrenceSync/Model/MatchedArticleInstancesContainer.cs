/*
 * Ties a matched article, which links model-side article items to a database Article, to the
 * instances and occurrences matched for it. The constructors check the link before storing it, and
 * ArticlesInModel turns either form of model-side reference into one sequence.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using System;
    using System.Collections.Generic;
    using Domain;
    using Integration.Concepts;
    using Integration.Concepts.Model;

    public class MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle> :
        MatchedAggregatedOccurrence<TExternalInstance>
        where TExternalInstance : class, IReadOnlyExternalItem
        where TExternalArticle : class, IReadOnlyExternalItem
    {
        private readonly ILinkedItem<TExternalArticle, Article> matchedArticle;

        /// <summary>
        /// Chains to the other constructor first, so the article is checked before the unmatched
        /// lists are copied from match through the base setters.
        /// </summary>
        public MatchedArticleInstancesContainer(ILinkedItem<TExternalArticle, Article> matchedArticle,
            IMatchedAggregatedOccurrence<TExternalInstance> match)
            : this(matchedArticle, match.MatchedGroupsOfInstances)
        {
            UnmatchedInstances = match.UnmatchedInstances;
            UnmatchedOccurrences = match.UnmatchedOccurrences;
        }

        /// <summary>
        /// The matched groups go to the base, which keeps a list argument by reference.
        /// </summary>
        public MatchedArticleInstancesContainer(ILinkedItem<TExternalArticle, Article> matchedArticle,
            IEnumerable<IMatchedGroupOfInstances<TExternalInstance, AddIns.IAmPlannedOccurrence>> matchedGroupsOfInstances)
            : base(matchedGroupsOfInstances)
        {
            if (matchedArticle == null)
            {
                throw new ArgumentNullException("matchedArticle");
            }
            
            // At least one model-side reference is needed, because ArticlesInModel falls back from
            // the list to the single element.
            if (matchedArticle.ExternalElement == null && matchedArticle.ExternalElements == null)
            {
                throw new ArgumentException("Matched article does not contain a reference to articles stored in model.", "matchedArticle");
            }
            
            // ArticleInGaltenix reads this without checks, so it must be set.
            if (matchedArticle.GaltenixItem == null)
            {
                throw new ArgumentException("Matched article does not contain a reference to an article stored in the database.",
                    "matchedArticle");
            }

            this.matchedArticle = matchedArticle;
        }

        public ILinkedItem<TExternalArticle, Article> MatchedArticle
        {
            get
            {
                return matchedArticle;
            }
        }

        public Article ArticleInGaltenix
        {
            get
            {
                return matchedArticle.GaltenixItem;
            }
        }

        public IEnumerable<TExternalArticle> ArticlesInModel
        {
            get
            {
                // The list is used whenever it is not null, even if it is empty; only when it is
                // null is the single element wrapped in a one-item array.
                return matchedArticle.ExternalElements ??
                       (new[]
                       {
                           matchedArticle.ExternalElement
                       });
            }
        }
    }
}
