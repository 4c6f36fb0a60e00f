using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
    /// <summary>
    /// Loads, caches and hands out planned articles: the planned side's twin of
    /// ModelledArticlesRepository. Each lookup asks the cache first and loads only what it lacks.
    /// </summary>
    /// <remarks>
    /// Each integration process has its own instance (its cache is written by every lookup).
    /// </remarks>
    public class PlannedArticlesRepository<TNativeObject> : IPlannedArticlesRepository<TNativeObject>, IPlannedArticlesRepository
        where TNativeObject : class, IPlannedArticleContainer
    {
        private readonly IPlannedArticleCache<TNativeObject> cache;
        private readonly IPlannedArticlesLoader<TNativeObject> loader;
        private readonly Func<PlannedOccurrenceId, PlannedArticleExtId> resolveToExtIdFunc;
        private readonly Func<ModelledArticleId, ModelledArticleKey> resolveToKeyFunc;
        private readonly Func<TNativeObject, PlannedArticleRead> convertFunc;

        public PlannedArticlesRepository(IPlannedArticleCache<TNativeObject> cache,
            IPlannedArticlesLoader<TNativeObject> loader,
            Func<PlannedOccurrenceId, PlannedArticleExtId> resolveToExtIdFunc,
            Func<ModelledArticleId, ModelledArticleKey> resolveToKeyFunc,
            Func<TNativeObject, PlannedArticleRead> convertFunc)
        {
            this.cache = cache;
            this.loader = loader;
            this.resolveToExtIdFunc = resolveToExtIdFunc;
            this.resolveToKeyFunc = resolveToKeyFunc;
            this.convertFunc = convertFunc;
        }

        /// <summary>
        /// The article of each occurrence (by the occurrence's article id); articles not cached
        /// are loaded in one call. An occurrence whose article is found nowhere is Missing.
        /// </summary>
        public IEnumerable<IRelatedItem<PlannedArticleInfo, PlannedOccurrenceId>> GetRelatedTo(IEnumerable<PlannedOccurrenceId> occurrenceIds)
        {
            var occurrences = occurrenceIds.Select(x => new { ID = x, ArticleID = resolveToExtIdFunc(x) })
                .Select(x => new { x.ID, x.ArticleID, Article = x.ArticleID.IsEmpty() ? null : cache.Items.FirstOrDefault(c => c.ExtID.Equals(x.ArticleID)) })
                .ToList();

            var toLoad = occurrences.Where(x => x.Article == null && !x.ArticleID.IsEmpty()).Select(x => x.ArticleID).ToList();
            var loaded = toLoad.Any() ? loader.LoadBy(toLoad).ToList() : new List<TNativeObject>();

            return occurrences
                .Select(x => new { x.ID, Article = x.Article ?? (x.ArticleID.IsEmpty() ? null : loaded.FirstOrDefault(a => a.ExtID.Equals(x.ArticleID))) })
                .ToList()
                .Select(x => new RelatedItem<PlannedArticleInfo, PlannedOccurrenceId>
                {
                    RelatedTo = x.ID,
                    Item = ToInfo(x.Article)
                });
        }

        /// <summary>
        /// The planned article each modelled article is linked to: the one whose key equals the
        /// modelled article's key. An empty key is never linked; keys not cached are loaded in one call.
        /// </summary>
        public IEnumerable<IRelatedItem<PlannedArticleInfo, ModelledArticleId>> GetLinkedTo(IEnumerable<ModelledArticleId> modelledIds)
        {
            var modelled = modelledIds.Select(x => new { ID = x, Key = resolveToKeyFunc(x) })
                .Select(x => new { x.ID, x.Key, Planned = x.Key.IsEmpty ? null : cache.Items.FirstOrDefault(c => c.Key.Equals(x.Key)) })
                .ToList();

            var toLoad = modelled.Where(x => x.Planned == null && !x.Key.IsEmpty).Select(x => x.Key).ToList();
            var loaded = toLoad.Any() ? loader.LoadBy(toLoad).ToList() : new List<TNativeObject>();

            return modelled
                .Select(x => new { x.ID, Planned = x.Planned ?? (x.Key.IsEmpty ? null : loaded.FirstOrDefault(p => p.Key.Equals(x.Key))) })
                .ToList()
                .Select(x => new RelatedItem<PlannedArticleInfo, ModelledArticleId>
                {
                    RelatedTo = x.ID,
                    Item = ToInfo(x.Planned)
                });
        }

        /// <summary>
        /// Exactly one planned article must have the id; none gives an error result.
        /// </summary>
        public Result<PlannedArticleInfo> GetByExtId(PlannedArticleExtId extId)
        {
            var cached = extId.IsEmpty() ? null : cache.Items.FirstOrDefault(c => c.ExtID.Equals(extId));
            var found = cached != null ? new List<TNativeObject> { cached } : loader.LoadBy(new[] { extId }).ToList();

            if (found.Count == 0)
                return Result<PlannedArticleInfo>.Error(string.Format("There are no Items with the requested ID ({0}) in the project.", extId));
            if (found.Count > 1)
                return Result<PlannedArticleInfo>.Error(string.Format("There are multiple Items with the same ID in the project:\n\t{0}.",
                    string.Join(", ", found.Select(x => string.Format("\"{0}\"", x.Description)))));

            return Result<PlannedArticleInfo>.OK(ToInfo(found[0]));
        }

        /// <summary>
        /// The typed lookup throws when the id is not cached.
        /// </summary>
        TNativeObject IPlannedArticlesRepository<TNativeObject>.GetByID(PlannedArticleId internalID)
        {
            var article = cache.Retrieve(internalID);
            if (article == null)
                throw new ApplicationException(string.Format("The Item is not in the cache (id=\"{0}\")", internalID));
            return article;
        }

        public PlannedArticleRead GetByID(PlannedArticleId internalID)
        {
            if (internalID.IsEmpty())
                return PlannedArticleRead.Empty;

            return convertFunc(cache.Retrieve(internalID));
        }

        public PlannedArticleKey ResolveToKey(PlannedArticleId id)
        {
            return cache.ResolveToKey(id);
        }

        public PlannedArticleExtId ResolveToExtId(PlannedArticleId id)
        {
            return cache.ResolveToExtID(id);
        }

        /// <summary>A found article is stored in the cache (its id handed out); none is Missing.</summary>
        private PlannedArticleInfo ToInfo(TNativeObject article)
        {
            return article == null
                ? new PlannedArticleInfo { Id = PlannedArticleId.Empty, Status = RequestStatus.Missing, Description = string.Empty }
                : new PlannedArticleInfo { Id = cache.Store(article), Status = RequestStatus.Existing, Description = article.Description };
        }
    }
}
