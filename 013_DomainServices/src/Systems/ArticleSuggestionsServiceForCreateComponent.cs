/*
 * Produces article suggestions for creating a component. It can return existing articles that
 * match a system classification, a classification entry or a text search, or build new unsaved
 * articles from classification entries. Each method first looks up a flagged classification type
 * in the item cache and returns nothing when that type is missing or does not apply. The query
 * methods then build a DbFilter from text matches, permission limits and the caller's filter, and
 * run it through a builder from the factory. Text results are ranked by a computed CASE score so
 * that prefix matches come before other matches.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;

namespace Domain.Services.Systems
{
    public class ArticleSuggestionsServiceForCreateComponent
    {
        private readonly IItemCache itemCache;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemPropertyMapper<Article> articleMapper;
        /// <summary>
        /// Sets Level on new articles; GetSuggestedNewItems relies on its Preload step before its
        /// per-entry lookups.
        /// </summary>
        private readonly ArticleLevelFromClassificationService articleLevelService;

        public ArticleSuggestionsServiceForCreateComponent(IItemCache itemCache, IDbItemBuilderFactory builderFactory, IItemPropertyMapper<Article> articleMapper, ArticleLevelFromClassificationService articleLevelService)
        {
            this.itemCache = itemCache;
            this.builderFactory = builderFactory;
            this.articleMapper = articleMapper;
            this.articleLevelService = articleLevelService;
        }

        /// <summary>
        /// Returns articles whose occurrences appear as primary-system occurrences of systems whose
        /// base component carries the same system-number classification entry as the article of
        /// forOccurrence. The caller's filter and search text narrow the result further, and
        /// ensureLoadedAttributes are loaded with it.
        /// </summary>
        public IEnumerable<Article> GetSuggestion(string searchQuery, Occurrence forOccurrence, DbFilter applyFilter, IEnumerable<IAttributeDefinition> ensureLoadedAttributes)
        {
            var sysClass = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            if (sysClass == null) // not the case for component systems (which wouldn't have the system-no entry in the first place)
                return Enumerable.Empty<Article>();
            // Reads the article-to-classification row that links the occurrence's article to the
            // system-number type; its ClassificationEntryId is the key the subquery matches on.
            var occurrenceSysClass = builderFactory.Get<ArticleClassificationMap>().Filter(x => x
                .Where(m => m.ArticleId).IsEqualTo(forOccurrence.ArticleId)
                .And(m => m.ClassificationTypeId).IsEqualTo(sysClass.Id)).Get().FirstOrDefault();
            if (occurrenceSysClass == null) // should never happen
                return Enumerable.Empty<Article>();

            // The subquery walks from primary_system through system to the system's base
            // occurrence and its article classifications, and keeps only systems classified under
            // the same entry.
            var filter = DbFilter.For<Article>(x => x
                .WhereExists<Occurrence>(w => w.Where(o => o.Id)
                    .In("SELECT ps.occurrence_id FROM primary_system ps join system sys on (sys.id = ps.system_id) join occurrence sys_comp on (sys_comp.occurrence_id = sys.base_occurrence_id) join article_classification sys_comp_class on (sys_comp_class.article_id = sys_comp.article_id) where sys_comp_class.classification_entry_id = :classificationEntryId", new ParamDictionary() {{"classificationEntryId", occurrenceSysClass.ClassificationEntryId}})));

            // The caller's filter is combined only when it actually holds conditions, so a null or
            // empty filter adds nothing.
            if (applyFilter != null && !applyFilter.IsEmpty)
                filter = filter.And(applyFilter);

            // With a null or empty query, no text condition is added and every article that passes
            // the system filter is returned.
            if (!string.IsNullOrEmpty(searchQuery))
            {
                // A row matches when any searchable attribute matches the query; the Or across
                // attributes keeps one matching field enough.
                var queryFilter = DbFilter.Or(GetArticleAttributesToSearch().Select(def => DbFilter.Ilike(def, searchQuery)).ToArray());
                filter = filter.And(queryFilter);
            }

            return builderFactory.Get<Article>().Filter(filter).WithAttributes(ensureLoadedAttributes)
                .Get();
        }


        /// <summary>
        /// Returns articles filed under one entry of the number-giving classification type, sorted
        /// by Number. Entries of any other type give an empty result.
        /// </summary>
        public IEnumerable<Article> GetSuggestionForClassification(ClassificationEntry forClassification, string limitToArticleName = null)
        {
            var numberGivingClassification = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemNumberGivingClassification);
            // The entry's type id is read from its foreign key and compared with the number-giving
            // type before any query runs.
            var forTypeId = (int)forClassification.GetValueOfForeignKey(ce => ce.ClassificationType);
            if (numberGivingClassification == null || numberGivingClassification.Id != forTypeId)
                return Enumerable.Empty<Article>(); // not implemented or possible for articles/bom positions

            var filter = DbFilter.For<Article>(w =>
                w.Where(a => a.UserPermission).IsEqualOrLessThan(PermissionLevel.Use)
                 .And(a => a.Id).In("SELECT article_id FROM article_classification WHERE classification_entry_id = :entryId AND classification_type_id = :typeId",
                                    new ParamDictionary { { "entryId", forClassification.Id }, { "typeId", forTypeId } }));

            if (!string.IsNullOrEmpty(limitToArticleName))
            {
                // The name match ignores case and is added with And, so it only narrows the
                // classification result.
                var numberFilter = DbFilter.For<Article>(w => w.Where(a => a.Name).IsEqualToCaseInsensitive(limitToArticleName));
                filter = DbFilter.And(filter, numberFilter);
            }

            // Unlike the other queries, this result is materialized into a list before it is
            // returned.
            return builderFactory.Get<Article>().Filter(filter)
                .SortBy(x => x.OrderBy(a => a.Number))
                .Get().ToList();
        }

        /// <summary>
        /// Text search over all articles at permission level Use or below, ranked by how well
        /// ClassificationNumber or Number matches.
        /// </summary>
        public IEnumerable<Article> GetSearchResult(string searchQuery, DbFilter applyFilter,
            IEnumerable<IAttributeDefinition> ensureLoadedAttributes)
        {
            var classNumberDef = (DbAttributeDefinition) articleMapper.GetProperty(a => a.ClassificationNumber);
            var numberDef = (DbAttributeDefinition)articleMapper.GetProperty(a => a.Number);

            var queryFilter = DbFilter.Or(GetArticleAttributesToSearch().Select(def => DbFilter.Ilike(def, searchQuery)).ToArray())
                .And(DbFilter.For<Article>(w => w.Where(a => a.UserPermission).IsEqualOrLessThan(PermissionLevel.Use)));

            if (applyFilter != null && !applyFilter.IsEmpty)
                queryFilter = queryFilter.And(applyFilter);

            // Builds the WHEN clauses in the order ClassificationNumber then Number, and CASE
            // stops at the first true one. For query "AB", ClassificationNumber "XAB1" and Number
            // "AB2", the classification-contains clause fires first, so the score is 50, not 100.
            // No ELSE is given, so rows whose hits are only in other fields get NULL.
            var caseCondition = string.Join(string.Empty, new[] {classNumberDef, numberDef}
                .Select(def => $@" WHEN {def.SelectAttrib} ILIKE :searchStart THEN 100 WHEN {def.SelectAttrib} ILIKE :searchContains THEN 50 "));

            // The score is exposed as the integer select attribute _sort_value. Its start and
            // contains patterns come from wrapping the raw query in % wildcards.
            var attributeDef = new DbSelectAttributeDefinitionBuilder<Article>("_sort_value", $@"CASE {caseCondition} END")
                                                .WithAttributeType(new AttributeType(AttributeDataType.Integer))
                                                .WithQueryParams(new ParamDictionary
                                                                     {
                                                                         {"searchStart", searchQuery + "%"},
                                                                         {"searchContains", "%" + searchQuery + "%"}
                                                                     })
                                                .Build();

            // The ORM sorts a descending order with NULLS LAST, so rows with no score come after
            // scored rows.
            var orderBy = new OrderByCollection {new OrderByDescription(attributeDef, OrderByDirection.Desc), new OrderByDescription(classNumberDef, OrderByDirection.Asc), new OrderByDescription(numberDef, OrderByDirection.Asc)};

            return builderFactory.Get<Article>().Filter(queryFilter).WithAttributes(ensureLoadedAttributes)
                .SortBy(orderBy)
                .Get();
        }


        /// <summary>
        /// Builds one unsaved Article for a number-giving entry, named after the entry, with the
        /// entry set as its classification and its level derived from the entry.
        /// </summary>
        public Article GetSuggestedNewItem(ClassificationEntry forClassificationEntry)
        {
            var numberGivingClassification = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemNumberGivingClassification);
            var forTypeId = (int)forClassificationEntry.GetValueOfForeignKey(ce => ce.ClassificationType);
            if (numberGivingClassification == null || numberGivingClassification.Id != forTypeId)
                return null; // not intended to be possible for e.g. drawings or documents, currently it is used at all only for article

            var item = new Article() {Name = forClassificationEntry.Name};
            // The classification is stored through the extra related property tied to the
            // number-giving type, not through a plain field.
            var articleClassDef = articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(numberGivingClassification);
            item.SetValue(articleClassDef, forClassificationEntry);
            item.Level = articleLevelService.GetFromClassificationEntry(forClassificationEntry);
            return item;
        }

        /// <summary>
        /// Searches entries of the number-giving type by code, name or description, and turns each
        /// hit into a new unsaved Article. It returns empty when that type does not exist.
        /// </summary>
        public IEnumerable<Article> GetSuggestedNewItems(string searchQuery)
        {
            var typeClass = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemNumberGivingClassification);
            if (typeClass != null)
            {
                var builder = builderFactory.Get<ClassificationEntry>();
                var codeDef = builder.Mapper.GetProperty(ce => ce.Code);
                var nameDef = builder.Mapper.GetProperty(ce => ce.Name);
                var descDef = builder.Mapper.GetProperty(ce => ce.Description);
                var queryFilter = DbFilter.Or(new[] {codeDef, nameDef, descDef}.Select(def => DbFilter.Ilike(def, searchQuery)).ToArray())
                    .And(DbFilter.For<ClassificationEntry>(w => w.Where(entry => entry.ClassificationType).IsEqualTo(typeClass)));
                // Both clauses share one prefix pattern. A code prefix scores 100, a name prefix
                // scores 50, and matches found only in the description score NULL and sort last,
                // ordered by code.
                var caseCondition = $@" WHEN {codeDef.SelectAttrib} ILIKE :search THEN 100 WHEN {nameDef.SelectAttrib} ILIKE :search THEN 50 ";

                var attributeDef = new DbSelectAttributeDefinitionBuilder<Article>("_sort_value", $@"CASE {caseCondition} END")
                    .WithAttributeType(new AttributeType(AttributeDataType.Integer))
                    .WithQueryParams(new ParamDictionary
                    {
                        { "search", searchQuery + "%" }
                    })
                    .Build();

                var orderBy = new OrderByCollection { new OrderByDescription(attributeDef, OrderByDirection.Desc), new OrderByDescription(codeDef, OrderByDirection.Asc) };

                // ClassificationType is loaded with each entry so the level service can use it.
                var entries = builderFactory.Get<ClassificationEntry>().Filter(queryFilter).Including(ce => ce.ClassificationType)
                    .SortBy(orderBy)
                    .Get().ToList();
                // Preloading must happen before the Select below, because
                // GetFromPreloadedClassificationEntry reads what it loaded.
                articleLevelService.Preload(entries);
                var articleClassDef = articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(typeClass);
                // The Select is lazy: each enumeration of the result builds new Article instances
                // from the already-loaded list, without querying again.
                return entries.Select(c =>
                    {
                        var item = new Article() {Name = c.Name};
                        item.SetValue(articleClassDef, c);
                        item.Level = articleLevelService.GetFromPreloadedClassificationEntry(c);
                        return item;
                    });
            }
            return Enumerable.Empty<Article>();
        }

        /// <summary>
        /// Lists the attributes used for text search: Number, ClassificationNumber, Name and
        /// PriceReference, plus the code and name of the number-giving classification entry when
        /// that type exists.
        /// </summary>
        private IEnumerable<DbAttributeDefinition> GetArticleAttributesToSearch()
        {
            var numberDef = (DbAttributeDefinition) articleMapper.GetProperty(a => a.Number);
            var classNumberDef = (DbAttributeDefinition) articleMapper.GetProperty(a => a.ClassificationNumber);
            var toReturn = new List<IAttributeDefinition>
            {
                numberDef, classNumberDef, articleMapper.GetProperty(a => a.Name), articleMapper.GetProperty(a => a.PriceReference)
            };

            var numberBased = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemNumberGivingClassification);
            if (numberBased != null)
            {
                toReturn.Add(articleMapper.GetExtraRelatedMapper<ClassificationEntry>(numberBased).GetProperty(x => x.Code));
                toReturn.Add(articleMapper.GetExtraRelatedMapper<ClassificationEntry>(numberBased).GetProperty(x => x.Name));
            }
            // OfType keeps only database-backed definitions, so any listed property that is not a
            // DbAttributeDefinition is dropped without an error.
            return toReturn.OfType<DbAttributeDefinition>();
        }
    }
}
