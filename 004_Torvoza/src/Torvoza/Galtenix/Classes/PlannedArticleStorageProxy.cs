/*
 * Loads and creates articles for the add-in and wraps each in a PlannedArticle that shares this
 * proxy's key attribute and SQL executer. Loading reads AllRequiredAttributes and, when
 * responsibilities were supplied, narrows the caller's filter to them. NewArticle runs a fixed
 * sequence: it saves a new article, then optionally assigns classifications and saves again. After
 * that it reloads the article, syncs it through the caller's callback, and finally names and saves
 * it when it is still unnamed. A failed save returns an error result rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class PlannedArticleStorageProxy
    {
        private readonly IDbItemMapperBuilder<global::Domain.Article> readerArticle;
        private readonly IDbItemMapperBuilder<global::Domain.ArticleLevel> readerArticleLevel;
        private readonly IItemPropertyMapper<global::Domain.Article> mapperArticle;
        private readonly DbItemPersisterBase<global::Domain.Article> writerArticle;
        private readonly IAttributeDefinition keyAttribute;
        private readonly IEnumerable<string> responsibilities;
        /// <summary>
        /// Materialised once in the constructor, so a lazy sequence passed in is not re-enumerated
        /// on every load.
        /// </summary>
        private readonly IList<AttributeDefinition> attributesToLoad;
        private readonly ISqlExecuter sqlExecuter;

        public PlannedArticleStorageProxy(
            IAttributeDefinition keyAttribute,
            IEnumerable<AttributeDefinition> attributesToLoad,
            IEnumerable<string> responsibilities,
            IDbItemMapperBuilder<global::Domain.Article> readerArticle,
            IDbItemMapperBuilder<global::Domain.ArticleLevel> readerArticleLevel,
            IItemPropertyMapper<global::Domain.Article> mapperArticle,
            DbItemPersisterBase<global::Domain.Article> writerArticle,
            ISqlExecuter sqlExecuter)
        {
            this.readerArticle = readerArticle;
            this.readerArticleLevel = readerArticleLevel;
            this.mapperArticle = mapperArticle;
            this.writerArticle = writerArticle;

            this.keyAttribute = keyAttribute;
            this.responsibilities = responsibilities;
            this.attributesToLoad = attributesToLoad.EnumeratedAndVerified("attributesToLoad");
            this.sqlExecuter = sqlExecuter;
        }

        protected IReadOnlyCollection<AttributeDefinition> AllRequiredAttributes
        {
            get
            {
                // Rebuilt on each access. Union drops duplicates, so a key attribute or
                // responsibility code already among the defaults appears only once. The
                // responsibility code property is always included.
                return
                    readerArticle
                        .GetDefaultAttributeDefinitions()
                        .Union(attributesToLoad)
                        .Union(new[] {keyAttribute})
                        .Union(new[] {mapperArticle.GetProperty(x => x.Responsibility.Code)})
                        .Cast<AttributeDefinition>()
                        .ToList();
            }
        }

        public IEnumerable<IAmPlannedArticleInAddOn> LoadBy(Infrastructure.ORM.DbFilter filter)
        {
            // With no responsibilities the caller's filter is used unchanged. Otherwise it is
            // ANDed with "responsibility in list". Select is deferred, so the wrappers are created
            // while the result is being enumerated.
            return
                readerArticle
                    .GetItems(
                        AllRequiredAttributes,
                        responsibilities.Any() ? Infrastructure.ORM.DbFilter.And(
                            filter,
                            Infrastructure.ORM.DbFilter.For<global::Domain.Article>(
                                w =>
                                    w.Where(a => a.Responsibility).In(responsibilities))) : filter)
                    .Select(x => PlannedArticle.Create(x, keyAttribute, sqlExecuter));
        }

        public Result<IAmPlannedArticleInAddOn> NewArticle(int selectedLevel, string selectedResponsibility, IEnumerable<ClassificationEntry> classificationsToSet, Func<global::Domain.Article, Infrastructure.Syntax.Result<global::Domain.Article>> syncWithExternal, Func<string> externalName)
        {
            // ToBeModeled starts as true for every article created here.
            var article = new global::Domain.Article
                {
                    Level = readerArticleLevel.GetItem(selectedLevel),
                    ToBeModeled = true,
                    Responsibility = !string.IsNullOrWhiteSpace(selectedResponsibility) ? ProjectBase.CurrentInstance.Cache.Items<Responsibility>().FirstOrDefault(x => string.Equals(x.Code, selectedResponsibility)) : null
                };

            // If this first save fails, nothing else happens and a localised error is returned.
            if (!writerArticle.Save(article))
            {
                return Result<IAmPlannedArticleInAddOn>.Error(Language.Language.GetLang("LANG_FAILED_TO_SAVE_ITEM"));
            }

            // A null collection is treated as empty, and null entries are skipped.
            classificationsToSet = classificationsToSet ?? Enumerable.Empty<ClassificationEntry>();
            var classificationEntriesToSet = classificationsToSet.Where(x => x != null).ToList();
            if (classificationEntriesToSet.Any())
            {
                // A missing classification type throws instead of returning an error result, after
                // the article has already been saved once.
                if (classificationEntriesToSet.Any(e => e.ClassificationType == null))
                {
                    throw new ArgumentException("Unable to set clasification value. Must set classification type to classification entry.");
                }

                var attributes = classificationEntriesToSet
                    .Select(classificationEntry => mapperArticle.GetExtraRelatedPropertyDefinition<global::Domain.Article, ClassificationEntry>(classificationEntry.ClassificationType.Id))
                    .ToList();

                // Loads the stored values for exactly these classification types, so the
                // comparison below sees the current entries.
                readerArticle.Reload(article, attributes);
                foreach (var newEntryToSet in classificationEntriesToSet)
                {
                    var newEntryTypeToSet = mapperArticle.GetExtraRelatedPropertyDefinition<global::Domain.Article, ClassificationEntry>(newEntryToSet.ClassificationType.Id);
                    // RunNo is cleared only when the entry differs from the stored one and its
                    // type gives the item number. The entry itself is set in every case.
                    if (!Equals(article.GetValue(newEntryTypeToSet), newEntryToSet))
                    {
                        if (newEntryToSet.ClassificationType.IsItemNumberGivingClassification)
                        {
                            article.RunNo = string.Empty;
                        }
                    }
                    article.SetValue(newEntryTypeToSet, newEntryToSet);
                }

                // This second save runs only when at least one non-null entry was supplied.
                if (!writerArticle.Save(article))
                {
                    return Result<IAmPlannedArticleInAddOn>.Error(Language.Language.GetLang("LANG_FAILED_TO_SAVE_ITEM"));
                }
            }

            // Reloads the full attribute set before the sync callback, so the callback and the
            // returned wrapper see every required value.
            readerArticle.Reload(article, AllRequiredAttributes);

            // On success, the article returned by the sync replaces the local one for the rest of
            // the method.
            var syncResult = syncWithExternal(article);
            if (!syncResult.HasValue)
            {
                return Result<IAmPlannedArticleInAddOn>.Error(syncResult.Exception);
            }

            article = syncResult.Value;

            if (string.IsNullOrWhiteSpace(article.Name))
            {
                // externalName is called only when the synced article has a blank name, and only
                // then is a third save done.
                article.Name = externalName();
                if (!writerArticle.Save(article))
                {
                    return Result<IAmPlannedArticleInAddOn>.Error(Language.Language.GetLang("LANG_FAILED_TO_SAVE_ITEM"));
                }
            }

            return Result<IAmPlannedArticleInAddOn>.OK(PlannedArticle.Create(article, keyAttribute, sqlExecuter));
        }

        public IAmPlannedArticleInAddOn WrapArticle(global::Domain.Article article)
        {
            // Wraps an existing article without loading or saving it.
            return PlannedArticle.Create(article, keyAttribute, sqlExecuter);
        }
    }
}
