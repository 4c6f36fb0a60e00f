/*
 * Suggests existing articles, or builds new unsaved article templates, for a component about to be
 * created, starting from either an article level or a classification entry. Each method first
 * looks up the classification type flagged as system-number-giving in the item cache, and that
 * type decides what happens: entry-based lookups return nothing unless the entry belongs to it,
 * and level-based lookups use its code for sorting and naming. Existing articles come from the
 * database through the article builder, filtered by the user's permission, while the "ForNew"
 * methods build Article objects in memory.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Systems
{
    public class ArticleSuggestionsServiceForCreateSystemComponent : IArticleSuggestionsServiceForCreateSystemComponent
    {
        private readonly IItemCache itemCache;
        private readonly IDbItemBuilder<Article> articleBuilder;
        private readonly IItemPropertyMapper<Article> articleMapper;
        private readonly IDbItemBuilder<ArticleLevel> articleLevelBuilder;
        private readonly IItemPropertyMapper<ArticleLevel> articleLevelMapper;
        private readonly ArticleLevelFromClassificationService articleLevelService;

        public ArticleSuggestionsServiceForCreateSystemComponent(IItemCache itemCache, IDbItemBuilder<Article> articleBuilder, IItemPropertyMapper<Article> articleMapper, IDbItemBuilder<ArticleLevel> articleLevelBuilder, IItemPropertyMapper<ArticleLevel> articleLevelMapper, ArticleLevelFromClassificationService articleLevelService)
        {
            this.itemCache = itemCache;
            this.articleBuilder = articleBuilder;
            this.articleMapper = articleMapper;
            this.articleLevelBuilder = articleLevelBuilder;
            this.articleLevelMapper = articleLevelMapper;
            this.articleLevelService = articleLevelService;
        }

        public IEnumerable<Article> GetSuggestion(ArticleLevel forArticleLevel)
        {
            // The first cached classification type with the number-giving flag, or null when none
            // is configured.
            var sysClassCode = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            // Only articles the user may place (at least limited write, as creating a component needs) are suggested.
            var placeableArticles = articleBuilder.Filter(w => w.Where(a => a.UserPermission)
                .IsEqualOrLessThan(PermissionLevel.Limited)
                .And(a => a.Level).IsEqualTo(forArticleLevel));
            // Without a number-giving type there is no code column to sort by, so only the level
            // and permission filters and article number order apply.
            if (sysClassCode == null)
            {
                // NumberGiving not configured, simple filter
                return placeableArticles
                    .SortBy(x =>
                    {
                        x.OrderBy(a => a.Number);
                    })
                    .Get();
            }
            // Sort key is the Code of the article's entry in the number-giving classification, so
            // articles sort by that code first and then by number.
            var sysClassCodeDef = articleMapper.GetExtraRelatedMapper<ClassificationEntry>(sysClassCode).GetProperty(ce => ce.Code);
            // Unlike the unconfigured branch, the query also loads the classification entry and
            // Responsibility attributes onto each article and materializes the result as a list.
            return placeableArticles
                .SortBy(x =>
                {
                    x.OrderBy(sysClassCodeDef).ThenBy(a => a.Number);
                })
                .WithAttributes(new AttributeDefinition[]
                {
                    articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(sysClassCode), articleMapper.GetProperty(a => a.Responsibility)
                })
                .Get().ToList();
        }

        public IEnumerable<Article> GetSuggestion(ClassificationEntry forClassification)
        {
            var sysClassCode = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            // The entry's classification type id, compared with the number-giving type to decide
            // whether any suggestion is possible.
            int forTypeId = (int)forClassification.GetValueOfForeignKey(ce => ce.ClassificationType);
            // Entries from any other classification give no suggestions; for example, an entry of
            // type 5 while type 3 is the number-giving one returns an empty sequence.
            if (sysClassCode == null  ||  sysClassCode.Id != forTypeId)
            {
                return Enumerable.Empty<Article>();
            }
            // Selects articles linked to this exact entry through the article_classification
            // subquery, matching both entry id and type id through named parameters.
            return articleBuilder.Filter(w => w.Where(a => a.UserPermission)
                .IsEqualOrLessThan(PermissionLevel.Limited)
                .And(a => a.Id).In("SELECT article_id FROM article_classification WHERE classification_entry_id = :entryId AND classification_type_id = :typeId",
                    new ParamDictionary { { "entryId", forClassification.Id }, { "typeId", forTypeId }}))
                .SortBy(x =>
                {
                    x.OrderBy(a => a.Number);
                })
                .WithAttributes(new AttributeDefinition[]
                {
                    articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(sysClassCode), articleMapper.GetProperty(a => a.Responsibility)
                })
                .Get().ToList();
        }

        /// <summary>
        /// Same entry-based lookup, further limited to articles whose name equals limitToName
        /// ignoring case; these results carry only the classification attribute, not
        /// Responsibility.
        /// </summary>
        public IEnumerable<Article> GetSuggestion(ClassificationEntry forClassification, string limitToName)
        {
            DbFilter equalNameFilter = DbFilter.For<Article>(w => w.Where(a => a.Name).IsEqualToCaseInsensitive(limitToName));
            return DoGetSuggestion(forClassification, equalNameFilter);
        }

        /// <summary>
        /// Returns a single new in-memory Article whose level comes from articleLevelService, whose
        /// name is the entry's name and whose number-giving classification value is the entry
        /// itself; it returns nothing for entries of other types.
        /// </summary>
        public IEnumerable<Article> GetSuggestionForNew(ClassificationEntry forClassification)
        {
            var sysClassCode = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            int forTypeId = (int)forClassification.GetValueOfForeignKey(ce => ce.ClassificationType);
            if (sysClassCode == null  ||  sysClassCode.Id != forTypeId)
            {
                return Enumerable.Empty<Article>();
            }

            var result = new Article
            {
                Level = articleLevelService.GetFromClassificationEntry(forClassification),
                Name = forClassification.Name,
            };
            result.SetValue(articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(sysClassCode), forClassification);
            return new[] { result };
        }

        /// <summary>
        /// Builds one new in-memory Article from a level, named after the level by default; the
        /// level is assigned only when it has no child levels.
        /// </summary>
        public IEnumerable<Article> GetSuggestionForNew(ArticleLevel forArticleLevel)
        {
            // Definition of the child-level count attribute, which is requested together with the
            // level when it is fetched.
            var childCountDef = new ArticleLevelMapper().GetChildArticleLevelCount();
            var result = new Article
            {
                Name = forArticleLevel.Name
            };

            var sysClassCode = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            if (sysClassCode == null)
            {
                // The level is fetched again with its child count; a count of 0 marks a leaf
                // level, so for a level with 2 children the article keeps the name but gets no
                // level.
                if ((int)articleLevelBuilder.WithAttributes(childCountDef).GetItem(forArticleLevel.Id).GetValue(childCountDef) == 0)
                {
                    result.Level = forArticleLevel;
                }
                return new[] { result };
            }

            var sysClassCodeDef = articleLevelMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(sysClassCode);
            // One fetch loads both the level's number-giving classification entry and its child
            // count.
            var newSuggestArticleLevel = articleLevelBuilder.WithAttributes(sysClassCodeDef, childCountDef).GetItem(forArticleLevel.Id);
            // The cast yields null when the level has no entry in that classification, leaving the
            // level's own name on the template.
            var lastCode = newSuggestArticleLevel.GetValue(sysClassCodeDef) as ClassificationEntry;
            if (lastCode != null)
            {
                result.Name = lastCode.Name;
                result.SetValue(articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(sysClassCode), lastCode);
            }
            if ((int)newSuggestArticleLevel.GetValue(childCountDef) == 0)
            {
                result.Level = forArticleLevel;
            }
            return new[] { result };
        }

        /// <summary>
        /// Shared entry-based lookup: checks the entry's type, then combines the permission and
        /// link filter with an optional extra filter.
        /// </summary>
        private IEnumerable<Article> DoGetSuggestion(ClassificationEntry forClassification, DbFilter additionalFilter)
        {
            var sysClassCode = itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
            int forTypeId = (int)forClassification.GetValueOfForeignKey(ce => ce.ClassificationType);
            if (sysClassCode == null  ||  sysClassCode.Id != forTypeId)
            {
                return Enumerable.Empty<Article>();
            }

            var filter = DbFilter.For<Article>(w => w.Where(a => a.UserPermission)
                .IsEqualOrLessThan(PermissionLevel.Limited)
                .And(a => a.Id).In("SELECT article_id FROM article_classification WHERE classification_entry_id = :entryId AND classification_type_id = :typeId",
                    new ParamDictionary { { "entryId", forClassification.Id }, { "typeId", forTypeId }}));
            // A null additional filter leaves only the permission and entry link conditions.
            if (additionalFilter != null)
            {
                filter = DbFilter.And(filter, additionalFilter);
            }
            // Only the classification attribute is loaded here; results are sorted by article
            // number and returned as a list.
            return articleBuilder.Filter(filter)
                .SortBy(x =>
                {
                    x.OrderBy(a => a.Number);
                })
                 .WithAttribute(articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(sysClassCode))
                 .Get().ToList();
        }
    }
}
