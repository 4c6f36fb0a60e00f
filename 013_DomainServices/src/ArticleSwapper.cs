/*
 * Decides whether and how occurrences may be switched to another article, and which articles to
 * offer. GetSwapOptionFor grades a selection, the GetSuggestions overloads use that grade to pick
 * candidates, and Swap assigns the chosen article after checking IsSwappable. Candidates come
 * either from an article level (GetArticlesInGroup) or from the parent/child links in
 * article_children (GetChildArticles), both loaded through the injected item builder. That builder
 * is the only field, so calls share no mutable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Framework.Execution;
using Infrastructure.ORM;

namespace Domain.Services
{
    [Singleton]
    public sealed class ArticleSwapper : IArticleSwapper
    {
        private readonly IDbItemBuilder<Article> itemMapperBuilder;

        public ArticleSwapper(IDbItemBuilder<Article> itemMapperBuilder)
        {
            this.itemMapperBuilder = itemMapperBuilder;
        }

        public bool CanSwap(AbstractOccurrence occurrence)
        {
            return occurrence.IsSwappable;
        }

        public void Swap(AbstractOccurrence occurrence, Article article)
        {
            ( article ).ThrowIfNull(nameof(article));

            // A null article throws before this check. A non-swappable occurrence throws
            // InvalidOperationException and keeps its article.
            if (!this.CanSwap(occurrence))
            {
                throw new InvalidOperationException("Unable to swap occurrence to item " + article.Number + ".");
            }

            occurrence.Article = article;
        }


        /// <summary>
        /// Checks run in order and the first match wins. Any non-swappable occurrence gives None,
        /// and all sub-occurrences give OnlySuggested. If every occurrence has a category with an
        /// ArticleLevel, or there is a non-empty parent/child set, the result is SuggestionsOrAny;
        /// otherwise it is Any. An empty list passes the first check and All is true on it, so it
        /// yields OnlySuggested.
        /// </summary>
        public SwapOptions GetSwapOptionFor(IEnumerable<Occurrence> occurrences)
        {
            // The list is materialized once because it is enumerated several times below.
            var occurrenceList = occurrences as IList<Occurrence>;
            if (!(occurrences is IList<Occurrence>))
            {
                occurrenceList = occurrences.ToList();
            }

            IList<Occurrence> occurrenceListResult = occurrenceList;

            if (occurrenceListResult.Any(occurrence => !occurrence.IsSwappable))
            {
                return SwapOptions.None;
            }

            if (occurrenceListResult.All(occurrence => occurrence.IsSubOccurrence))
            {
                return SwapOptions.OnlySuggested;
            }

            if (occurrenceListResult.All(occurrence => occurrence.SubArticleCategory?.ArticleLevel != null))
            {
                return SwapOptions.SuggestionsOrAny;
            }

            // GetChildArticles queries the database for each occurrence and is reached only when
            // the in-memory checks above did not decide.
            if (this.GetChildArticles(occurrenceListResult).Any())
            {
                return SwapOptions.SuggestionsOrAny;
            }

            return SwapOptions.Any;
        }

        public IEnumerable<Article> GetSuggestions(IEnumerable<Occurrence> occurrences)
        {
            var occurrencesList = occurrences as IList<Occurrence>;
            if (!(occurrences is IList<Occurrence>))
            {
                occurrencesList = occurrences.ToList();
            }

            IList<Occurrence> occurrencesListResult = occurrencesList;

            var swapOption = this.GetSwapOptionFor(occurrencesListResult);

            return this.GetSuggestions(occurrencesListResult, swapOption);
        }

        public IEnumerable<Article> GetSuggestions(IEnumerable<Occurrence> occurrences, SwapOptions swapOption)
        {
            var occurrencesList = occurrences as IList<Occurrence>;
            if (!(occurrences is IList<Occurrence>))
            {
                occurrencesList = occurrences.ToList();
            }

            IList<Occurrence> concreteOccurrences = occurrencesList;

            if (concreteOccurrences.Empty())
            {
                return Enumerable.Empty<Article>();
            }

            // Determine which type of articles we are going to suggest.
            switch (swapOption)
            {
                // None and Any yield no suggestions.
                case SwapOptions.None:
                case SwapOptions.Any:
                    return new List<Article>();
                case SwapOptions.OnlySuggested:
                case SwapOptions.SuggestionsOrAny:
                    if (concreteOccurrences.IsNullOrEmpty())
                    {
                        return new List<Article>();
                    }

                    // If the occurrences specified a SubArticleCategory - we will suggest the articles in the corresponding ArticleLevel.
                    if (concreteOccurrences.All(occurrence => occurrence.SubArticleCategory?.ArticleLevelId > 0))
                    {
                        // When every occurrence has a category with a positive ArticleLevelId,
                        // only the first occurrence's level is used, its current article is
                        // excluded, and the rest are ordered by Number. Example: first occurrence
                        // in level 4 with article 10 gives the room-addable articles of level 4
                        // except 10.
                        return this.GetArticlesInGroup(concreteOccurrences.ElementAt(0).SubArticleCategory.ArticleLevelId).Where(a => !(a.Id == concreteOccurrences.ElementAt(0).Article.Id)).OrderBy(x => x.Number);
                    }

                    // If not, we will suggest the parent or child articles.
                    return this.GetChildArticles(concreteOccurrences);
                default:
                    throw new ArgumentOutOfRangeException(nameof(swapOption));
            }
        }

        public IEnumerable<Article> GetSuggestions(IEnumerable<AbstractOccurrence> occurrences)
        {
            var occurrencesList = occurrences as IList<AbstractOccurrence>;
            if (!(occurrences is IList<AbstractOccurrence>))
            {
                occurrencesList = occurrences.ToList();
            }

            IList<AbstractOccurrence> abstractOccurrences = occurrencesList;
            if (abstractOccurrences.Any())
            {
                // The concrete type of the first element picks the overload. Cast then throws
                // InvalidCastException once enumeration reaches a later element of another type,
                // and any other first-element type raises ArgumentException.
                if (abstractOccurrences.ElementAt(0) is Occurrence)
                {
                    return this.GetSuggestions(abstractOccurrences.Cast<Occurrence>());
                }

                if (abstractOccurrences.ElementAt(0) is TemplateOccurrence)
                {
                    return this.GetSuggestions(abstractOccurrences.Cast<TemplateOccurrence>());
                }

                throw new ArgumentException($"Wrong type of occurrences given: {abstractOccurrences.ElementAt(0).GetType()}");
            }

            return Enumerable.Empty<Article>();
        }

        public IEnumerable<Article> GetSuggestions(IEnumerable<TemplateOccurrence> occurrences)
        {
            return this.GetChildArticles(occurrences);
        }

        public IEnumerable<Article> GetArticlesToSwapForSubArticleCateogry(IEnumerable<Occurrence> occurrences, SubArticleCategory category)
        {
            var occurrencesList = occurrences.AsList();
            if (occurrences == null || !occurrencesList.Any())
            {
                return Enumerable.Empty<Article>();
            }

            // The first occurrence's sub-occurrence for this category is the reference; one that
            // exists without an article gives no candidates.
            Occurrence subOccurrence = occurrencesList.First().GetContainedItem<Occurrence>(category.Id);
            if (subOccurrence != null && subOccurrence.Article == null)
            {
                return Enumerable.Empty<Article>();
            }

            // Every occurrence must hold a sub-occurrence for the category with the same article
            // as the reference. A missing reference also fails here, because the condition
            // requires subOccurrence to be non-null.
            if (!occurrencesList.All(o => o.GetContainedItem<Occurrence>(category.Id) != null && subOccurrence != null
                && subOccurrence.Article.Equals(o.GetContainedItem<Occurrence>(category.Id).Article)))
            {
                return Enumerable.Empty<Article>();
            }

            if (category.ArticleLevel == null)
            {
                return Enumerable.Empty<Article>();
            }

            return this.GetArticlesInGroup(category.ArticleLevelId);
        }

        /// <summary>
        /// Articles in the given level that also pass ArticleCanAddToRoomFilter.
        /// </summary>
        private IEnumerable<Article> GetArticlesInGroup(int articleLevelId)
        {
            var filter = ArticleFilters.ArticlesForArticleLevelFilter(new[] { articleLevelId })
                                       .And(ArticleFilters.ArticleCanAddToRoomFilter);

            return this.itemMapperBuilder.GetItems(filter);
        }

        private IEnumerable<Article> GetChildArticles(IEnumerable<AbstractOccurrence> occurrences)
        {
            var childs = new List<Article>();

            foreach (var abstractOccurrence in occurrences)
            {
                var occurrence = abstractOccurrence as Occurrence;
                // A sub-occurrence offers the original article plus the children of that article's
                // parent, or of the article itself when it has no parent. Any other occurrence
                // offers the parents and children of its current article.
                var sqlFilter = occurrence != null && occurrence.IsSubOccurrence
                    ? $@"article_id IN (SELECT child_id FROM article_children WHERE parent_id = (SELECT COALESCE(parent_id, article_id) FROM article WHERE article_id=get_original_article_id({ occurrence.Id }))) OR article_id = get_original_article_id({ occurrence.Id })"
                    : $"article_id IN (SELECT parent_id FROM article_children WHERE child_id = {abstractOccurrence.Article.Id} UNION SELECT child_id FROM article_children WHERE parent_id = {abstractOccurrence.Article.Id})";

                // The occurrence's current article is dropped by comparing Number, not Id.
                var articles = this.itemMapperBuilder.GetItems(new DbFilter(sqlFilter))
                                                      .Where(a => a.Number != abstractOccurrence.Article.Number);

                // The first occurrence with a non-empty result seeds the candidates. An empty
                // result leaves the list empty, so the next occurrence seeds it instead.
                if (childs.IsNullOrEmpty())
                {
                    childs = articles.ToList();
                    continue;
                }

                // Each later occurrence must offer every current candidate, or the whole result
                // becomes empty and the loop stops. Example: candidates {A, B} and a later result
                // {A, C} intersect to {A}, whose count of 1 is not 2, so the result is empty.
                if (childs.Intersect(articles).Count() != childs.Count)
                {
                    childs = new List<Article>();
                    break;
                }
            }

            return childs;
        }
    }
}
