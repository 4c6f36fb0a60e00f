/*
 * Loads and creates Article items, applying a fixed set of attributes and an optional
 * responsibility restriction to every read. LoadBy extends the caller's filter with the
 * responsibilities. NewArticle saves a new article, optionally assigns classifications and saves
 * again, reloads it, passes it to an external sync callback, and fills in a missing name before a
 * final save. A failed save ends NewArticle with an error result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Languages;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    public class StorageArticle
    {
        private readonly IDbItemBuilder<global::Domain.Article> readerArticle;
        private readonly IDbItemBuilder<global::Domain.ArticleLevel> readerArticleLevel;
        private readonly IItemPropertyMapper<global::Domain.Article> mapperArticle;
        private readonly DbItemPersisterBase<global::Domain.Article> writerArticle;
        private readonly IAttributeDefinition keyAttribute;
        private readonly IEnumerable<string> responsibilities;
        /// <summary>
        /// Materialized once by EnumeratedAndVerified in the constructor; AllRequiredAttributes
        /// extends it on every read.
        /// </summary>
        private readonly IList<AttributeDefinition> attributesToLoad;

        public StorageArticle(
            IAttributeDefinition keyAttribute,
            IEnumerable<AttributeDefinition> attributesToLoad,
            IEnumerable<string> responsibilities,
            IDbItemBuilder<global::Domain.Article> readerArticle,
            IDbItemBuilder<global::Domain.ArticleLevel> readerArticleLevel,
            IItemPropertyMapper<global::Domain.Article> mapperArticle,
            DbItemPersisterBase<global::Domain.Article> writerArticle)
        {
            this.readerArticle = readerArticle;
            this.readerArticleLevel = readerArticleLevel;
            this.mapperArticle = mapperArticle;
            this.writerArticle = writerArticle;
            this.keyAttribute = keyAttribute;
            this.responsibilities = responsibilities;
            this.attributesToLoad = attributesToLoad.EnumeratedAndVerified("attributesToLoad");
        }

        /// <summary>
        /// Rebuilt on each access from the configured attributes plus the key, parent/child id and
        /// responsibility code attributes, with Union removing duplicates. For example, three
        /// configured attributes that include the key give five entries when the other two are not
        /// among them.
        /// </summary>
        protected IReadOnlyCollection<AttributeDefinition> AllRequiredAttributes
        {
            get
            {
                return attributesToLoad.Union(keyAttribute.Yield())
                                       .Union(new ArticleMapper().GetParentAndChildIdsAttributeDefinition().Yield())
                                       .Union(mapperArticle.GetProperty(x => x.Responsibility.Code).Yield())
                                       .Cast<AttributeDefinition>()
                                       .ToList();
            }
        }

        public IEnumerable<global::Domain.Article> LoadBy(Infrastructure.ORM.DbFilter filter)
        {
            // With no responsibilities the caller's filter is used unchanged. Otherwise it is
            // ANDed with a Responsibility IN filter, so responsibilities {"A","B"} limit results
            // to articles with one of those two.
            return readerArticle.GetItems(AllRequiredAttributes, responsibilities.Any() ?
                                                                     Infrastructure.ORM.DbFilter.And(filter,
                                                                                  Infrastructure.ORM.DbFilter.For<global::Domain.Article>(
                                                                                      w =>
                                                                                      w.Where(a => a.Responsibility)
                                                                                       .In(responsibilities)))
                                                                     : filter);
        }

        public Result<global::Domain.Article> NewArticle(int selectedLevel,
                                          string selectedResponsibility,
                                          IEnumerable<ClassificationEntry> classificationsToSet,
                                          Func<global::Domain.Article, Result<global::Domain.Article>> syncWithExternal,
                                          Func<string> externalName)
        {
            // The level is read by id. A blank responsibility code leaves Responsibility null, and
            // so does a code that matches no cached Responsibility, through FirstOrDefault.
            var article = new global::Domain.Article
            {
                Level = readerArticleLevel.GetItem(selectedLevel),
                ToBeModeled = true,
                Responsibility = !string.IsNullOrWhiteSpace(selectedResponsibility)
                    ? ProjectBase.CurrentInstance.Cache.Items<Responsibility>().FirstOrDefault(x => string.Equals(x.Code, selectedResponsibility))
                    : null
            };

            // Saved before any classification work, so the Reload below runs against a persisted
            // article.
            if (!writerArticle.Save(article))
            {
                return Result<global::Domain.Article>.Error(Language.GetLang("LANG_FAILED_TO_SAVE_ITEM"));
            }

            if (classificationsToSet == null)
            {
                classificationsToSet = Enumerable.Empty<ClassificationEntry>();
            }

            // Null entries are dropped. Any remaining entry without a ClassificationType throws
            // ArgumentException after the first save has already happened.
            var classifications = classificationsToSet.Where(x => x != null).ToList();

            if (classifications.Any())
            {
                if (classifications.Any(e => e.ClassificationType == null))
                {
                    throw new ArgumentException($"Unable to set clasification value. Must set classification type to classification entry.");
                }

                var classificationPropertyDefinitions = classifications
                    .Select(classificationEntry => mapperArticle.GetExtraRelatedPropertyDefinition<global::Domain.Article, ClassificationEntry>(classificationEntry.ClassificationType.Id))
                    .ToList();

                // Loads the current values of only the classification properties about to be set,
                // so the comparison below sees the stored values.
                readerArticle.Reload(article, classificationPropertyDefinitions);

                foreach (var classEntry in classifications)
                {
                    var propertyDefinition = mapperArticle.GetExtraRelatedPropertyDefinition<global::Domain.Article, ClassificationEntry>(classEntry.ClassificationType.Id);

                    // RunNo is cleared only when an item-number-giving classification actually
                    // changes value; setting the same entry again keeps RunNo.
                    if (!Equals(article.GetValue(propertyDefinition), classEntry) &&
                        classEntry.ClassificationType.IsItemNumberGivingClassification)
                    {
                        article.RunNo = string.Empty;
                    }

                    article.SetValue(propertyDefinition, classEntry);
                }

                if (!writerArticle.Save(article))
                {
                    return Result<global::Domain.Article>.Error(Language.GetLang("LANG_FAILED_TO_SAVE_ITEM"));
                }
            }

            // Reloaded with the full attribute set, so the sync callback receives the same
            // attributes LoadBy loads.
            readerArticle.Reload(article, AllRequiredAttributes);

            var sync = syncWithExternal(article);

            // A sync result without a value returns its exception as the error, and the already
            // saved article is not rolled back here.
            if (!sync.HasValue)
            {
                return Result<global::Domain.Article>.Error(sync.Exception);
            }

            article = sync.Value;

            // externalName is called only when the synchronized article has a blank name, and only
            // then is the extra save made.
            if (string.IsNullOrWhiteSpace(article.Name))
            {
                article.Name = externalName();
                if (!writerArticle.Save(article))
                {
                    return Result<global::Domain.Article>.Error(Language.GetLang("LANG_FAILED_TO_SAVE_ITEM"));
                }
            }

            return Result<global::Domain.Article>.OK(article);
        }
    }
}
