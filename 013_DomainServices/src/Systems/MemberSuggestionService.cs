/*
 * Builds occurrence queries for two lookups: suggesting members for a system component, based on
 * how articles sharing its classification entry are already used, and a free-text occurrence
 * search. Both methods compose DbFilter objects (raw SQL subqueries, an optional caller filter and
 * Ilike matches over simple attributes). Each passes the combined filter to an occurrence builder
 * that loads the requested attributes and sorts the rows. The suggestion path relies on the cached
 * classification type flagged as giving system numbers. The service holds no state beyond its
 * injected dependencies.
 */
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Systems
{
    public class MemberSuggestionService : IMemberSuggestionService
    {
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemCache itemCache;
        private readonly IItemPropertyMapper<Occurrence> occurrenceMapper;

        public MemberSuggestionService(IDbItemBuilderFactory builderFactory, IItemCache itemCache, IItemPropertyMapper<Occurrence> occurrenceMapper)
        {
            this.builderFactory = builderFactory;
            this.itemCache = itemCache;
            this.occurrenceMapper = occurrenceMapper;
        }

        /// <summary>
        /// Suggests occurrences whose article already serves as a system member somewhere else. The
        /// base of that system must have an article that shares a classification entry with this
        /// component's article under the system-number-giving type. Occurrences already in any
        /// system are excluded, and so is the component itself.
        /// </summary>
        public IEnumerable<Occurrence> GetMemberSuggestionFromUsageForSystemComponent(string searchQuery, Occurrence forSystemComponent, DbFilter applyFilter, IEnumerable<IAttributeDefinition> ensureLoadedAttributes)
        {
            // If several types carry the flag, the first one in cache order is used. With none,
            // there is no classification to match on, so the result is empty rather than an error.
            var classification = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            if (classification == null)
            {
                return Enumerable.Empty<Occurrence>();
            }

            // This filter is kept apart and only added in the final query call, after the caller
            // and search filters.
            var filterNotOnSelfFilter = DbFilter.For<Occurrence>(f => f.Where(o => o.Id).IsNotEqualTo(forSystemComponent.Id));
            // The subquery takes no parameters, so an empty set is passed. It drops any occurrence
            // already mapped to any system, whichever system that is.
            var filterNotOnExistingSystemComponent = DbFilter.For<Occurrence>(f => f.Where(o => o.Id).NotIn("select occurrence_id from system_occurrence_map", Enumerable.Empty<KeyValuePair<string, object>>()));

            // The first CTE collects articles that have the same classification entry and type as
            // the base occurrence's article. For example, if the base article has entry E under
            // type T, every article with E under T qualifies. The second CTE returns articles of
            // member occurrences whose system base has one of those articles.
            var filter = DbFilter.And(
                DbFilter.For<Occurrence>(w => w.Where(o => o.ArticleId).In(@"
                            with articles_of_classification as (
                                select a.article_id from article_classification a 
                                join article_classification for_base ON (for_base.classification_entry_id = a.classification_entry_id and for_base.classification_type_id = a.classification_type_id)
                                join occurrence for_base_occ ON (for_base_occ.article_id = for_base.article_id and for_base.classification_type_id = :classificationTypeId)
                                where for_base_occ.occurrence_id = :baseOccurrenceId
                                ),
                            existing_member_articles as (
                                select member.article_id
                                from occurrence member
                                join system_occurrence_map m on (m.occurrence_id = member.occurrence_id)
                                join system sys on (sys.id = m.system_id)
                                join occurrence base on (base.occurrence_id = sys.base_occurrence_id)
                                join articles_of_classification base_articles on (base_articles.article_id = base.article_id)
                                )
                            select article_id from existing_member_articles",
                    new ParamDictionary {
                        { "baseOccurrenceId", forSystemComponent.Id },
                        { "classificationTypeId", classification.Id },
                    })),
                filterNotOnExistingSystemComponent);

            // A null or empty caller filter is skipped, so it never narrows the result.
            if (applyFilter != null && applyFilter.IsEmpty == false)
            {
                filter = filter.And(applyFilter);
            }

            if (!searchQuery.IsNullOrEmpty())
            {
                // The caller's simple attributes are unioned with classification number and name,
                // which removes duplicates. Only DbAttributeDefinition instances are kept, and
                // each one yields an Ilike filter. The filters are OR-ed, so a match on any one
                // column is enough.
                var searchFilters = ensureLoadedAttributes.Where(x => x.AttributeType.StorageType == AttributeStorageType.Simple).Union(
                    new AttributeDefinition[]
                    {
                       occurrenceMapper.GetProperty(o => o.ClassificationNumber),
                       occurrenceMapper.GetProperty(o => o.Name)
                    }).OfType<DbAttributeDefinition>().Select(def => DbFilter.Ilike(def, searchQuery)).ToArray();

                var searchFilter = DbFilter.Or(searchFilters);

                filter = filter.And(searchFilter);
            }

            // Suggestions come back ordered by classification number.
            return builderFactory.Get<Occurrence>().Filter(filter.And(filterNotOnSelfFilter)).SortBy(x => x.OrderBy(o => o.ClassificationNumber)).WithAttributes(ensureLoadedAttributes).Get();
        }

        /// <summary>
        /// Returns occurrences where any simple loaded attribute, the classification number, the
        /// article number, the article name or the occurrence name matches the query by Ilike.
        /// Those rows are then restricted by the caller filter, if one is given.
        /// </summary>
        public IEnumerable<Occurrence> GetSearchResult(string searchQuery, DbFilter applyFilter, IEnumerable<IAttributeDefinition> ensureLoadedAttributes)
        {
            // The cast exposes SelectAttrib, which is needed to embed the column in the raw CASE
            // expression below.
            var classificationNumberDef = (DbAttributeDefinition)occurrenceMapper.GetProperty(o => o.ClassificationNumber);

            var simpleAttributes = new List<AttributeDefinition> {
                classificationNumberDef,
                occurrenceMapper.GetProperty(o => o.Article.Number),
                occurrenceMapper.GetProperty(o => o.Article.Name),
                occurrenceMapper.GetProperty(o => o.Name),
            };

            var searchFilters = ensureLoadedAttributes.Where(x => x.AttributeType.StorageType == AttributeStorageType.Simple)
                .Union(simpleAttributes)
                .OfType<DbAttributeDefinition>()
                .Select(def => DbFilter.Ilike(def, searchQuery))
                .ToArray();

            var searchFilter = DbFilter.Or(searchFilters);

            if (applyFilter != null && applyFilter.IsEmpty == false)
            {
                searchFilter = searchFilter.And(applyFilter);
            }

            // The computed column is 100 when the classification number starts with the query, and
            // NULL otherwise. For example, query "12" binds :search to "12%", so "1234" scores 100
            // and "512" gets NULL.
            var builder = new DbSelectAttributeDefinitionBuilder<Article>(
                                "_sort_value",
                                $"CASE WHEN {classificationNumberDef.SelectAttrib} ILIKE :search THEN 100 END"
                            ).WithAttributeType(new AttributeType(AttributeDataType.INTEGER));

            // The trailing % turns the ILIKE in the CASE into a prefix test. The Ilike search
            // filters do not get this parameter.
            var sortAttributeDef = builder.WithQueryParams(new ParamDictionary() { { "search", $"{searchQuery}%" } }).Build();

            // Rows are ordered by the computed score, descending, and then by classification
            // number.
            return builderFactory.Get<Occurrence>()
                .Filter(searchFilter)
                .WithAttributes(ensureLoadedAttributes)
                .SortBy(b => b.OrderByDescending(sortAttributeDef).ThenBy(classificationNumberDef))
                .Get();
        }
    }
}
