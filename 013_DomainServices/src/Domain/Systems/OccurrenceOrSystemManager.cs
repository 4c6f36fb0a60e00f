/*
 * Queries occurrences and systems from the database and wraps each in an OccurrenceOrSystem
 * carrying the label manager, user permission and a child count. The instance keeps two optional
 * filters, a condition filter and an occurrence search filter, which callers set and clear. Every
 * occurrence query and count that goes through GetOccurrences or GetOccurrencesCount ANDs both
 * onto its own filter, while GetChildren and all system queries use their filter as given.
 * Occurrences are sorted by classification number and systems by number, and most public methods
 * return materialized lists.
 */
namespace Domain.Systems
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Persistence;
    
    internal class OccurrenceOrSystemManager : IOccurrenceOrSystemManager
    {
        private readonly IDbItemMapperBuilderFactory builderFactory;

        private readonly IOccurrenceOrSystemLabelManager labelManager;

        private readonly SystemPropertyMapper systemPropertyMapper;

        private readonly IUserPermission userPermission;

        /// <summary>
        /// Stays null until SetConditionFilter is called; null or empty adds no restriction.
        /// </summary>
        private DbFilter currentConditionFilter;

        /// <summary>
        /// Holds the last occurrence search filter, already ANDed with the system-component filter.
        /// </summary>
        private DbFilter currentOccurrenceSearchFilter;

        public OccurrenceOrSystemManager(
            IDbItemMapperBuilderFactory builderFactory,
            IOccurrenceOrSystemLabelManager labelManager,
            SystemPropertyMapper systemPropertyMapper,
            IUserPermission userPermission)
        {
            this.builderFactory = builderFactory;
            this.labelManager = labelManager;
            this.systemPropertyMapper = systemPropertyMapper;
            this.userPermission = userPermission;
        }

        public void SetConditionFilter(DbFilter conditionFilter)
        {
            this.currentConditionFilter = conditionFilter;
        }

        public void SetSearchFilter(DbFilter searchFilter, Type appliccableTo)
        {
            // Search filters for any other type are ignored and leave the stored filter as it was.
            if (appliccableTo == typeof(Occurrence))
            {
                this.currentOccurrenceSearchFilter = searchFilter.And(OccurrenceFilters.GetIsSystemComponentFilter());
            }
        }

        public void ClearConditionFilter()
        {
            this.currentConditionFilter = null;
        }

        public void ClearSearchFilter()
        {
            this.currentOccurrenceSearchFilter = null;
        }

        /// <summary>
        /// Create occurrenceOrSystem from System
        /// </summary>
        /// <param name="system">system</param>
        /// <returns>The <see cref="OccurrenceOrSystem"/>.</returns>
        public OccurrenceOrSystem Create(Domain.System system)
        {
            return new OccurrenceOrSystem(system, this.labelManager, this.userPermission);
        }

        public OccurrenceOrSystem Create(Occurrence occ)
        {
            return new OccurrenceOrSystem(occ, this.labelManager, this.userPermission);
        }

        /// <summary>
        /// Expands one node: a system yields the occurrences matched by its OccurrencesFilter, and
        /// an occurrence yields the systems matched by its SystemsFilter. Neither stored filter is
        /// applied, and no limit is set.
        /// </summary>
        public IEnumerable<OccurrenceOrSystem> GetChildren(OccurrenceOrSystem parent)
        {
            // A null parent gives an empty sequence instead of a query.
            if (parent == null)
            {
                return Enumerable.Empty<OccurrenceOrSystem>();
            }

            IEnumerable<OccurrenceOrSystem> children;
            if (parent.IsSystem)
            {
                children = this.GetOccurrencesForFilter(parent.System.OccurrencesFilter);
            }
            else
            {
                children = this.GetSystems(parent.Occurrence.SystemsFilter);
            }

            return children.AsList();
        }

        /// <summary>
        /// Counts occurrences of the given articles that are system components and match the level,
        /// with the stored condition and search filters added.
        /// </summary>
        public int GetOccurrencesForArticleAndArticleLevelCount(IEnumerable<Article> articles, ArticleLevel articleLevel)
        {
            var articleFilter = GetOccurrencesForArticlesFilter(articles);
            var filter = articleFilter.And(articleLevel.SystemComponentsFilter);
            return this.GetOccurrencesCount(filter);
        }

        public IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticleAndArticleLevel(IEnumerable<Article> articles, ArticleLevel articleLevel, int limit = 0)
        {
            // The articles are materialized once, so the emptiness check and the Id list read the
            // same items; a null or empty list returns nothing without querying.
            var articlesList = articles.AsList();
            if (articlesList == null || !articlesList.Any())
            {
                return Enumerable.Empty<OccurrenceOrSystem>();
            }

            var articleFilter = GetOccurrencesForArticlesFilter(articlesList);

            // The article filter already carries the system-component restriction, and the level's
            // SystemComponentsFilter narrows it further.
            var filter = articleFilter.And(articleLevel.SystemComponentsFilter);
            return this.GetOccurrences(filter, limit).AsList();
        }

        public IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticleAndClassificationEntry(IEnumerable<Article> articles, ClassificationEntry classificationEntry, int limit = 0)
        {
            var articlesList = articles.AsList();
            if (articlesList == null || !articlesList.Any())
            {
                return Enumerable.Empty<OccurrenceOrSystem>();
            }

            // Unlike GetOccurrencesForArticlesFilter, this article filter adds no system-component
            // restriction itself; the classification entry's filter is the only other condition.
            var articleFilter = Infrastructure.ORM.DbFilter
                                              .For<Occurrence>(
                                                  f => f.Where(o => o.Article)
                                                        .In(articlesList.Select(a => a.Id)));

            var filter = articleFilter.And(ClassificationEntryFilters.GetSystemComponentsFilter(classificationEntry));
            return this.GetOccurrences(filter, limit).AsList();
        }

        /// <summary>
        /// A null level gives an empty result; limit and offset are passed to the query unchanged
        /// for paging.
        /// </summary>
        public IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticleLevel(ArticleLevel articleLevel, int limit = 0, int offset = 0)
        {
            if (articleLevel == null)
            {
                return Enumerable.Empty<OccurrenceOrSystem>();
            }

            return this.GetOccurrences(articleLevel.SystemComponentsFilter, limit, offset).AsList();
        }

        public IEnumerable<OccurrenceOrSystem> GetOccurrencesInProject(int limit = 0, int offset = 0)
        {
            // DbFilter.Empty matches every occurrence, so only the stored condition and search
            // filters restrict the result.
            return this.GetOccurrences(Infrastructure.ORM.DbFilter.Empty, limit, offset).AsList();
        }

        public IEnumerable<OccurrenceOrSystem> GetOccurrencesForClassificationEntry(ClassificationEntry entry, int limit = 0)
        {
            if (entry == null)
            {
                return Enumerable.Empty<OccurrenceOrSystem>();
            }

            // Occurrences and systems each get the same limit, so the result can hold up to twice
            // that many items.
            var occurrences = this.GetOccurrences(ClassificationEntryFilters.GetOccurrenceFilter(entry), limit);
            var systems = this.GetSystems(ClassificationEntryFilters.GetSystemsWithoutSystemComponentFilter(entry), limit);
            // Union keeps occurrences first, then systems, and drops items that are equal under
            // OccurrenceOrSystem's equality.
            return occurrences.Union(systems).AsList();
        }

        public int GetOccurrencesCountForArticleLevel(ArticleLevel articleLevel)
        {
            if (articleLevel == null)
            {
                // A null level counts as zero without querying.
                return 0;
            }

            return this.GetOccurrencesCount(articleLevel.SystemComponentsFilter);
        }

        public int GetOccurrenceCountInProject()
        {
            return this.GetOccurrencesCount(
                Infrastructure.ORM.DbFilter.Empty);
        }

        /// <summary>
        /// The occurrence count includes the stored filters, but the count of systems without a
        /// system component does not; e.g. 12 occurrences and 3 systems give 15.
        /// </summary>
        public int GetSystemAndOccurrenceCount(ClassificationEntry classificationEntry)
        {
            if (classificationEntry == null)
            {
                return 0;
            }

            var occurrenceCount = this.GetOccurrencesCount(ClassificationEntryFilters.GetOccurrenceFilter(classificationEntry));
            var systemCount = this.GetSystemCount(ClassificationEntryFilters.GetSystemsWithoutSystemComponentFilter(classificationEntry));
            return occurrenceCount + systemCount;
        }

        public IEnumerable<OccurrenceOrSystem> GetOccurrencesSystemHas(int systemId)
        {
            // Filters by the system's Id, adds the stored condition and search filters, and sets
            // no limit.
            var filter = SystemOccurrencesFilters.OccurrencesSystemHas(systemId);
            return this.GetOccurrences(filter).AsList();
        }

        /// <summary>
        /// Get Occurrences count based on the Articles and ClassificationEntry
        /// </summary>
        /// <param name="articles">
        /// The articles.
        /// </param>
        /// <param name="classificationEntry">
        /// The classification Entry.
        /// </param>
        /// <returns>
        /// The Count of Occurrences.
        /// </returns>
        public int GetOccurrencesForArticleAndClassificationEntryCount(IEnumerable<Article> articles, ClassificationEntry classificationEntry)
        {
            // Uses the same filter as GetOccurrencesForArticleAndClassificationEntry, so the count
            // matches that list before its limit.
            return this.GetOccurrencesCount(GetOccurrencesForarticleAndClassificationEntryFilter(articles, classificationEntry));
        }

        private static DbFilter GetOccurrencesForarticleAndClassificationEntryFilter(IEnumerable<Article> articlesList, ClassificationEntry classificationEntry)
        {
            var articleFilter = Infrastructure.ORM.DbFilter
                .For<Occurrence>(f => f.Where(o => o.Article)
                    .In(articlesList.Select(a => a.Id)));

            return articleFilter.And(ClassificationEntryFilters.GetSystemComponentsFilter(classificationEntry));
        }

        /// <summary>
        /// Matches occurrences whose article Id is in the list and which are system components.
        /// </summary>
        private static DbFilter GetOccurrencesForArticlesFilter(IEnumerable<Article> articlesList)
        {
            return Infrastructure.ORM.DbFilter
                .For<Occurrence>(f => f.Where(o => o.Article)
                    .In(articlesList.Select(a => a.Id)))
                .And(OccurrenceFilters.GetIsSystemComponentFilter());
        }

        private static DbFilter CombineIfLastIsNotNullOrEmpty(DbFilter mainFilter, DbFilter additionalFilter)
        {
            // Returns mainFilter unchanged when the extra filter is null or empty, so unset stored
            // filters add no clause.
            if (additionalFilter == null || additionalFilter.IsEmpty)
            {
                return mainFilter;
            }

            return mainFilter.And(additionalFilter);
        }

        /// <summary>
        /// Get occurrences based on occurrence filter.
        /// </summary>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <param name="limit">
        /// The limit.
        /// </param>
        /// <param name="offset">
        /// The offset.
        /// </param>
        /// <returns>
        /// The occurrenceOrSystem items.
        /// </returns>
        private IEnumerable<OccurrenceOrSystem> GetOccurrences(Infrastructure.ORM.DbFilter filter, int limit = 0, int offset = 0)
        {
            // Both stored filters are added here; GetChildren skips this step by calling
            // GetOccurrencesForFilter directly.
            var combinedFilter = this.CreateCombinedOccurrenceFilter(filter);
            return this.GetOccurrencesForFilter(combinedFilter, limit, offset);
        }

        private IEnumerable<OccurrenceOrSystem> GetOccurrencesForFilter(DbFilter filter, int limit = 0, int offset = 0)
        {
            // Article and Room are loaded with each occurrence because the label manager reads
            // both when building the label.
            var occs = this.builderFactory.Get<Occurrence>()
                .Filter(filter)
                .Including(o => o.Article)
                .Including(o => o.Room)
                .SortBy(o => o.ClassificationNumber).Get(limit, offset);

            // The query result is materialized, but the projection stays lazy, so each enumeration
            // creates new wrappers; public callers turn it into a list. ChildCount takes the
            // occurrence's RootInSystemsCount.
            return occs.ToList().Select(
                o => new OccurrenceOrSystem(o, this.labelManager, this.userPermission)
            {
                ChildCount = o.RootInSystemsCount
            });
        }

        private DbFilter CreateCombinedOccurrenceFilter(DbFilter filter)
        {
            // Adds the condition filter first and then the search filter, each only when set and
            // non-empty; e.g. with only a search filter set, the result is filter AND search.
            var combinedFilter = CombineIfLastIsNotNullOrEmpty(filter, this.currentConditionFilter);
            return CombineIfLastIsNotNullOrEmpty(combinedFilter, this.currentOccurrenceSearchFilter);
        }

        private IEnumerable<OccurrenceOrSystem> GetSystems(Infrastructure.ORM.DbFilter filter, int limit = 0)
        {
            // MembersCount is requested as an extra attribute so it is loaded with each system and
            // can fill ChildCount; only a limit is passed, no offset.
            var systems = this.builderFactory.Get<System>()
                .Filter(filter)
                .WithAttribute(this.systemPropertyMapper.GetProperty<int>(s => s.MembersCount))
                .SortBy(x => x.Number).Get(limit);
            
            return systems.Select(
                s => new OccurrenceOrSystem(s, this.labelManager, this.userPermission)
                {
                    ChildCount = s.MembersCount
                });
        }

        private int GetOccurrencesCount(DbFilter filter)
        {
            // Counts use the same combined filter as GetOccurrences, so a count matches the list a
            // caller pages through.
            return this.builderFactory.Get<Occurrence>().GetCount(this.CreateCombinedOccurrenceFilter(filter));
        }

        private int GetSystemCount(DbFilter filter)
        {
            // System counts ignore the stored occurrence filters.
            return this.builderFactory.Get<System>().GetCount(filter);
        }
    }
}
