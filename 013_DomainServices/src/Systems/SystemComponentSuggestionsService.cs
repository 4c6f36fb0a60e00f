/*
 * Offers occurrences as candidate system components in three ways. Usage suggestions find the base
 * components of systems that have a member occurrence of an article the given occurrences use. The
 * search returns occurrences that pass the system-component filter and match the query.
 * New-component suggestions load matching articles and wrap each in an in-memory Occurrence with
 * quantity 1 and the current project's id. The last two rank rows by whether a key column starts
 * with the query, then by a number column.
 */
using Domain.Services.Rooms;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Systems
{
	public class SystemComponentSuggestionsService : ISystemComponentSuggestionsService
    {
        private readonly IItemCache itemCache;
        private readonly Infrastructure.ORM.IDbItemBuilderFactory builderFactory;
        /// <summary>
        /// The mappers turn property lambdas into attribute definitions, which the filters,
        /// searches and sorts below are built from.
        /// </summary>
        private readonly Infrastructure.ORM.Property.Mapper.IItemPropertyMapper<Article> articleMapper;
        private readonly Infrastructure.ORM.Property.Mapper.IItemPropertyMapper<Occurrence> occurrenceMapper;
        private readonly IProjectService projectService;

        public SystemComponentSuggestionsService(
            IItemCache itemCache,
            Infrastructure.ORM.IDbItemBuilderFactory builderFactory,
            Infrastructure.ORM.Property.Mapper.IItemPropertyMapper<Article> articleMapper,
            Infrastructure.ORM.Property.Mapper.IItemPropertyMapper<Occurrence> occurrenceMapper,
            IProjectService projectService)
        {
            this.itemCache = itemCache;
            this.builderFactory = builderFactory;
            this.articleMapper = articleMapper;
            this.occurrenceMapper = occurrenceMapper;
            this.projectService = projectService;
        }

        /// <summary>
        /// This method suggests occurrences that could be added to a system. Specifically, the base components of systems that contain an occurrence of the same article as one of the provided occurrences.
        /// </summary>
        public IEnumerable<Occurrence> GetSuggestionFromUsage(string searchQuery, IEnumerable<Occurrence> forOccurrences, DbFilter applyFilter, IEnumerable<IAttributeDefinition> ensureLoadedAttributes)
        {
            // Distinct keeps each article id once in the IN list, so two occurrences of the same
            // article add no duplicate entry. If forOccurrences is empty, there is nothing to
            // match and no query is run.
            var occurrenceArticleIds = forOccurrences.Select(o => o.ArticleId).Distinct().ToList();
            if (occurrenceArticleIds.Count == 0)
            {
                return Enumerable.Empty<Occurrence>();
            }

            // The subquery keeps an occurrence when its id is the base_occurrence_id of a system
            // that has, through system_occurrence_map, a member whose article id is in the list.
            // For example, article ids 5 and 9 produce "article_id IN (5, 9)".
            var usageFilter = DbFilter.For<Occurrence>(w => w
                .Where(o => o.Id)
                    .In("SELECT sys.base_occurrence_id FROM system sys " +
                        "JOIN system_occurrence_map map ON (map.system_id = sys.id) " +
                        "JOIN occurrence member on (member.occurrence_id = map.occurrence_id)" +
                        "WHERE member.article_id IN (" + string.Join(", ", occurrenceArticleIds) + ")"));

            // applyFilter is optional. When it is null or empty, no condition is added.
            if (applyFilter != null && !applyFilter.IsEmpty)
            {
                usageFilter = usageFilter.And(applyFilter);
            }

            // The text search only applies when a query is given. With a null or empty query,
            // every usage match is returned.
            if (!string.IsNullOrEmpty(searchQuery))
            {
                // The searched columns are the caller's DB-column attributes plus classification
                // number and name. Union drops repeats, and OfType keeps only
                // DbAttributeDefinition, which Ilike needs. A row matches if any single column
                // matches.
                var searchFilter = DbFilter.Or(ensureLoadedAttributes
                    .Where(x => x.AttributeType.StorageType == Infrastructure.AttributeStorageType.DB_COLUMN)
                    .Union(new []
                    {
                        this.occurrenceMapper.GetProperty(o => o.ClassificationNumber),
                        this.occurrenceMapper.GetProperty(o => o.Name)
                    })
                    .OfType<DbAttributeDefinition>()
                    .Select(def => DbFilter.Ilike(def, searchQuery)).ToArray());

                usageFilter = usageFilter.And(searchFilter);
            }

            // ensureLoadedAttributes decides which attributes are loaded on the returned
            // occurrences, apart from the filtering.
            return this.builderFactory.Get<Occurrence>()
                .Filter(usageFilter)
                .WithAttributes(ensureLoadedAttributes)
                .Get();
        }

        /// <summary>
        /// This method searches for occurrences that could be added to a system. That is, occurrences that have the isSystemComponent property set to true.
        /// </summary>
        public IEnumerable<Occurrence> GetSearchSystemComponentsResult(string searchQuery, DbFilter applyFilter, IEnumerable<IAttributeDefinition> ensureLoadedAttributes)
        {
            // Starts from the cached filter that restricts to occurrences marked as system
            // components.
            var filter = new ComponentListDbFilters(itemCache).IsSystemComponentFilter();
            // The cast is needed because the sort expression below reads SelectAttrib, which only
            // DbAttributeDefinition exposes.
            var classificationNumberDef = (DbAttributeDefinition)this.occurrenceMapper.GetProperty(o => o.ClassificationNumber);

            var searchableAttributes = new List<AttributeDefinition>
            {
                classificationNumberDef,
                this.occurrenceMapper.GetProperty(o => o.Article.Number),
                this.occurrenceMapper.GetProperty(o => o.Article.Name)
            };

            // This picks the first classification type flagged as system-number giving. When there
            // is none, only the three base columns are searched.
            var sysClass = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);

            if (sysClass != null)
            {
                // This mapper goes through the occurrence's article to its classification entry of
                // that type. That makes the entry's code, name and description searchable.
                var extraMapper = occurrenceMapper.GetRelatedMapper(o => o.Article).GetExtraRelatedMapper<ClassificationEntry>(sysClass);

                searchableAttributes.AddRange(new []
                                              {
                                                  extraMapper.GetProperty(ce => ce.Code),
                                                  extraMapper.GetProperty(ce => ce.Name),
                                                  extraMapper.GetProperty(ce => ce.Description)
                                              });
            }

            // Unlike GetSuggestionFromUsage, this method applies the search filter without
            // checking whether searchQuery is empty.
            var searchFilter = DbFilter.Or(ensureLoadedAttributes
                .Where(x => x.AttributeType.StorageType == Infrastructure.AttributeStorageType.DB_COLUMN)
                .Union(searchableAttributes)
                .OfType<DbAttributeDefinition>()
                .Select(def => DbFilter.Ilike(def, searchQuery)).ToArray());

            filter = filter.And(searchFilter);

            // The caller's filter is combined last, and only when it is non-null and non-empty.
            if (applyFilter != null && !applyFilter.IsEmpty)
            {
                filter = filter.And(applyFilter);
            }

            // Sort any occurrences found by similarity value to search query and then by classification number
            var sortAttributeDef = new DbSelectAttributeDefinitionBuilder<Article>("_sort_value", $"CASE WHEN {classificationNumberDef.SelectAttrib} ILIKE :search THEN 100 END")
                .WithAttributeType(new Infrastructure.AttributeType(Infrastructure.AttributeDataType.INT))
                .WithQueryParams(new Infrastructure.Data.ParamDictionary {{"search", $"{searchQuery}%"}})
                .Build();

            // The computed _sort_value is 100 when the classification number starts with the query
            // and null otherwise. For example, query "12" binds :search to "12%", so "123" gets
            // 100 and "512" gets null. Rows with equal sort values are then ordered by
            // classification number.
            return this.builderFactory.Get<Occurrence>()
                .Filter(filter)
                .WithAttributes(ensureLoadedAttributes)
                .SortBy(b => b.OrderByDescending(sortAttributeDef).ThenBy(classificationNumberDef))
                .Get();
        }

        /// <summary>
        /// This method suggests new occurrences (and thereby new system components) that could be created by an administrator. That is, articles not already in use in the database.
        /// </summary>
        public IEnumerable<Occurrence> GetSuggestedNewSystemComponents(string searchQuery)
        {
            // The article number is used twice: as the tie-break sort column, and as the default
            // column for prefix ranking.
            var articleNumberDef = this.articleMapper.GetProperty(a => a.Number);

            var searchableAttributes = new List<AttributeDefinition>
            {
                this.articleMapper.GetProperty(a => a.ClassificationNumber),
                this.articleMapper.GetProperty(a => a.BimId),
                articleNumberDef,
                this.articleMapper.GetProperty(a => a.Name)
            };

            // This starts as the article number and is replaced by the classification code when a
            // system-number-giving classification exists.
            var sortValueDef = articleNumberDef;

            // This filter is only used when no system classification type exists. Otherwise the
            // branch below rebuilds it from the extended list.
            var searchFilter = DbFilter.Or(searchableAttributes
                .OfType<DbAttributeDefinition>()
                .Select(def => DbFilter.Ilike(def, searchQuery)).ToArray());

            var sysClass = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);

            if (sysClass != null)
            {
                // This mapper runs directly from the article to its classification entry of the
                // chosen type, with no occurrence in between.
                var extraMapper = articleMapper.GetExtraRelatedMapper<ClassificationEntry>(sysClass);
                var ceCodeDef = extraMapper.GetProperty(ce => ce.Code);

                searchableAttributes.AddRange(new []
                                              {
                                                  ceCodeDef,
                                                  extraMapper.GetProperty(ce => ce.Name),
                                                  extraMapper.GetProperty(ce => ce.Description)
                                              });

                // With a system classification, prefix ranking uses the entry code. For example,
                // query "A1" ranks code "A1-04" ahead of "B-A1".
                sortValueDef = ceCodeDef;

                // The filter is rebuilt rather than extended so that the added columns take part
                // in the Or. The And also limits results to articles that have a classification of
                // that type, using the type id as a bound parameter.
                searchFilter = DbFilter.Or(searchableAttributes
                    .OfType<DbAttributeDefinition>()
                    .Select(def => DbFilter.Ilike(def, searchQuery)).ToArray())
                    .And(DbFilter.For<Article>(w => w.Where(a => a.Id)
                                                                    .In("SELECT ac.article_id FROM article_classification ac WHERE ac.classification_type_id = :typeId", new Infrastructure.Data.ParamDictionary {{"typeId", sysClass.Id}})));
            }

            // Sort any articles found by similarity value to search query and then by article number
            var sortByDef = new DbSelectAttributeDefinitionBuilder<Article>("_sort_value", $"CASE WHEN {((DbAttributeDefinition)sortValueDef).SelectAttrib} ILIKE :search THEN 100 END")
                .WithAttributeType(new Infrastructure.AttributeType(Infrastructure.AttributeDataType.INT))
                .WithQueryParams(new Infrastructure.Data.ParamDictionary {{"search", $"{searchQuery}%"}})
                .Build();

            // Convert those articles to system components
            return this.builderFactory.Get<Article>()
                .Filter(searchFilter)
                .SortBy(b => b.OrderByDescending(sortByDef).ThenBy(articleNumberDef))
                .Get().ToList()
                .Select(a => new Occurrence()
                             {
                                 Article = a,
                                 Quantity = 1,
                                 ProjectId = this.projectService.GetCurrentProject().Id
                             })
                .ToList();
        }
    }
}
