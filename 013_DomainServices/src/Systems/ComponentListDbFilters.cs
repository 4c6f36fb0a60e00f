/*
 * Builds DbFilter predicates over Occurrence rows that select system components, narrowed by
 * article level, classification entry, specific articles or a caller's limit filter. The public
 * overloads funnel into the two list-based GetFilterFor methods, which AND a membership filter
 * with the system-component filter and, when a limit filter is non-empty, with that limit widened
 * to system members. Which occurrences count as system components depends on the classification
 * type flagged as system-number-giving, looked up in the item cache on each call. Null or empty
 * inputs yield DbFilter.NoMatch rather than an unrestricted filter.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Systems
{


    internal class ComponentListDbFilters : IComponentListDbFilters
    {

        /// <summary>
        /// Used in place of a missing classification type id or an empty entry list;
        /// IsSystemComponentFilter(int) treats it like any non-positive id and adds no
        /// classification clause.
        /// </summary>
        private const int InvalidId = -1;

        /// <summary>
        /// Source of ClassificationType items; queried on every filter build, so no classification
        /// is held in this class.
        /// </summary>
        private readonly IItemCache itemCache;

        public ComponentListDbFilters(IItemCache itemCache)
        {
            this.itemCache = itemCache;
        }

        public DbFilter GetFilterFor(ArticleLevel articleLevel, DbFilter limitFilter)
        {
            return GetFilterFor(new[] { articleLevel }, limitFilter);
        }

        public DbFilter GetFilterFor(ArticleLevel articleLevel)
        {
            return GetFilterFor(new[] { articleLevel }, DbFilter.Empty);
        }

        public DbFilter GetFilterFor(IEnumerable<ArticleLevel> articleLevels)
        {
            return GetFilterFor(articleLevels, DbFilter.Empty);
        }

        /// <summary>
        /// Null or empty levels give NoMatch. Otherwise the result is: article in one of the
        /// levels, AND system component, AND (when limitFilter is non-empty) the limit widened to
        /// system members.
        /// </summary>
        public DbFilter GetFilterFor(IEnumerable<ArticleLevel> articleLevels, DbFilter limitFilter)
        {
            if (articleLevels == null)
            {
                return DbFilter.NoMatch;
            }
            // Materialised once so the emptiness check and the id projection don't enumerate the
            // caller's sequence twice.
            var articleLevelsList = articleLevels.AsList();
            if (articleLevelsList.Empty())
            {
                return DbFilter.NoMatch;
            }
            var occurrencesOfArticlesInLevelsFilter = GetOccurrencesOfArticlesInLevelsFilter(articleLevelsList.Select(al => al.Id));

            DbFilter systemComponentFilter = IsSystemComponentFilter(GetSystemNumberGivingClassification());

            // An empty limit is skipped rather than ANDed, so it never restricts the result.
            if (limitFilter.IsEmpty)
            {
                return occurrencesOfArticlesInLevelsFilter.And(systemComponentFilter);
            }

            var limitOccurrenceFilter = CreateLimitFilterForBothSystemComponentAndMembers(limitFilter);

            return occurrencesOfArticlesInLevelsFilter
                .And(systemComponentFilter)
                .And(limitOccurrenceFilter);
        }


        /// <summary>
        /// Same result as the list overload given one entry and this limit: the unlimited entry
        /// filter ANDed with the widened limit.
        /// </summary>
        public DbFilter GetFilterFor(ClassificationEntry classificationEntry, DbFilter occurrenceFilter)
        {
            if (classificationEntry == null)
            {
                return DbFilter.NoMatch;
            }

            var classificationEntryFilter = GetFilterFor(classificationEntry);

            if (occurrenceFilter.IsEmpty)
            {
                return classificationEntryFilter;
            }

            return classificationEntryFilter.And(CreateLimitFilterForBothSystemComponentAndMembers(occurrenceFilter));
        }

        public DbFilter GetFilterFor(ClassificationEntry classificationEntry)
        {
            if (classificationEntry == null)
            {
                return DbFilter.NoMatch;
            }
            return GetFilterFor(new[] { classificationEntry });
        }

        public DbFilter GetFilterFor(IEnumerable<ClassificationEntry> classificationEntries)
        {
            return GetFilterFor(classificationEntries, DbFilter.Empty);
        }

        /// <summary>
        /// Mirrors the article-level overload, but membership comes from
        /// GetOccurrencesByClassificationFilter, which also follows child entries of each given
        /// entry.
        /// </summary>
        public DbFilter GetFilterFor(IEnumerable<ClassificationEntry> classificationEntries, DbFilter limitFilter)
        {
            if (classificationEntries == null)
            {
                return DbFilter.NoMatch;
            }

            var entries = classificationEntries.AsList();
            if (entries.IsNullOrEmpty())
            {
                return DbFilter.NoMatch;
            }

            var occurrencesByEntryFilter = GetOccurrencesByClassificationFilter(entries.Select(ce => ce.Id));
            DbFilter systemComponentFilter = IsSystemComponentFilter(GetSystemNumberGivingClassification());

            if (limitFilter.IsEmpty)
            {
                return DbFilter.And(occurrencesByEntryFilter, systemComponentFilter);
            }

            var limitOccurrenceFilter = CreateLimitFilterForBothSystemComponentAndMembers(limitFilter);

            return DbFilter.And(DbFilter.And(occurrencesByEntryFilter, systemComponentFilter), limitOccurrenceFilter);
        }

        public DbFilter GetFilterFor(ArticleLevel articleLevel, IEnumerable<Article> articles)
        {
            return GetFilterFor(articleLevel, articles, DbFilter.Empty);
        }

        /// <summary>
        /// Null level or null/empty articles gives NoMatch; otherwise the level filter is further
        /// narrowed to occurrences whose article id is among the given articles.
        /// </summary>
        public DbFilter GetFilterFor(ArticleLevel articleLevel, IEnumerable<Article> articles, DbFilter limitFilter)
        {
            if (articleLevel == null || articles.IsNullOrEmpty())
            {
                return DbFilter.NoMatch;
            }

            return GetFilterFor(articleLevel, limitFilter).And(GetOccurrencesForArticles(articles));
        }

        public DbFilter GetFilterFor(ClassificationEntry entry, IEnumerable<Article> articles)
        {
            return GetFilterFor(entry, articles, DbFilter.Empty);
        }

        public DbFilter GetFilterFor(ClassificationEntry entry, IEnumerable<Article> articles, DbFilter limitFilter)
        {
            if (entry == null || articles.IsNullOrEmpty())
            {
                return DbFilter.NoMatch;
            }

            return GetFilterFor(entry, limitFilter).And(GetOccurrencesForArticles(articles));
        }

        /// <summary>
        /// The sub filter's query text is placed inside an ANY(ARRAY(SELECT article_id ...))
        /// subquery on the article table and its parameters are passed along, so an occurrence
        /// matches only if its article is one the level filter selects.
        /// </summary>
        public DbFilter GetOccurrencesOfArticlesInLevelsFilter(IEnumerable<int> articleLevels)
        {
            // Reassigned to a list so the Empty check and the sub filter see the same materialised
            // values.
            articleLevels = articleLevels.AsList();
            if (articleLevels.Empty())
            {
                return DbFilter.NoMatch;
            }

            var subFilter = ArticleFilters.ArticlesForArticleLevelFilter(articleLevels);
            return DbFilter.For<Occurrence>
            (
                f =>
                    f
                        .Where(o => o.Article)
                        .IsEqualToSubQuery(
                            string.Format(
                                "ANY(ARRAY(SELECT article_id FROM article WHERE {0}))",
                                subFilter.Query),
                            subFilter.Parameters)
            );
        }

        /// <summary>
        /// Example: with no type flagged as system-number-giving the id becomes -1, and only
        /// occurrences that are some system's base occurrence match.
        /// </summary>
        public DbFilter IsSystemComponentFilter()
        {
            var systemNumberGivingClassification = GetSystemNumberGivingClassification();
            return IsSystemComponentFilter(systemNumberGivingClassification?.Id ?? InvalidId);
        }

        /// <summary>
        /// Matches occurrences that have a SystemOccurrenceMap row whose system's component equals
        /// parentOccurrenceId.
        /// </summary>
        public DbFilter GetChildrenOfFilter(int parentOccurrenceId)
        {
            return DbFilter.For<Occurrence>(ofb =>
                ofb.WhereExists<SystemOccurrenceMap>(som =>
                    som.Where(a => a.System.SystemComponent).IsEqualTo(parentOccurrenceId)));
        }

        /// <summary>
        /// An occurrence is a system component if it is the base occurrence of some system; when
        /// classificationTypeId is positive, occurrences whose article has a classification of that
        /// type also match. Zero or negative ids drop that second clause.
        /// </summary>
        public DbFilter IsSystemComponentFilter(int classificationTypeId)
        {
            var baseOccurrenceFilter = DbFilter.For<Occurrence>
            (
                fb =>
                    fb.Where(o => o.Id).IsEqualToSubQuery(
                        "ANY(ARRAY(SELECT base_occurrence_id FROM system WHERE base_occurrence_id IS NOT NULL))")

            );

            if (classificationTypeId > 0)
            {
                return baseOccurrenceFilter.Or(DbFilter.For<Occurrence>
                (
                    f =>
                        f
                            .Where(o => o.Article)
                            .IsEqualToSubQuery(
                                "ANY(ARRAY(SELECT article_id FROM article_classification WHERE classification_type_id = :classificationTypeId))",
                                new ParamDictionary {{"classificationTypeId", classificationTypeId}}
                            )
                ));

            }
            return baseOccurrenceFilter;

        }

        /// <summary>
        /// Entry ids are joined straight into the SQL text. An occurrence matches if it, or its
        /// article, is classified under one of the entries or under a child listed for them in
        /// classification_entry_tree_helper.
        /// </summary>
        public DbFilter GetOccurrencesByClassificationFilter(IEnumerable<int> entries)
        {
            // An empty list becomes {-1} so the IN lists stay syntactically valid; e.g. no ids
            // gives "IN (-1)".
            var entriesToUse = entries.HasAny() ? entries : new[] {InvalidId};

            var existingEntries = string.Join(", ", entriesToUse);

            var query = string.Format
                (@"SELECT occurrence_id FROM occurrence_classification WHERE classification_entry_id IN ({0}) OR 
                    classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({0}))",
                    existingEntries);

            var articlesFilter = string.Format
            (
              @"SELECT article_id FROM article_classification WHERE classification_entry_id IN ({0}) OR 
                    classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({0}))",
                existingEntries
            );

            return
                DbFilter.For<Occurrence>(f => f.Where(o => o.Id).In(query))
                    .Or(DbFilter.For<Occurrence>(f => f.Where(o => o.Article).In(articlesFilter)));
        }

        /// <summary>
        /// Widens a filter so it matches the occurrences it already matched plus occurrences
        /// reached through a System whose SystemOccurrenceMap rows hold a matching occurrence.
        /// </summary>
        public DbFilter CreateLimitFilterForBothSystemComponentAndMembers(DbFilter occurrenceFilter)
        {
            DbFilter limitFilterForMembers = CreateLimitFilterForMembers(occurrenceFilter);

            return DbFilter.Or(occurrenceFilter, limitFilterForMembers);
        }

        public DbFilter CreateLimitFilterForMembers(DbFilter occurrenceFilter)
        {
            return DbFilter
                    .For<Occurrence>(f => f
                                .WhereExists<System>(sf => sf
                                            .WhereExists<SystemOccurrenceMap>(som => som
                                                        .Where(a => a.Occurrence).In(occurrenceFilter)))
                    );
        }

        private static DbFilter GetOccurrencesForArticles(IEnumerable<Article> articles)
        {
            return DbFilter.For<Occurrence>(fb => fb.Where(o => o.Article).In(articles.Select(a => a.Id)));
        }

        /// <summary>
        /// Returns the first cached type flagged IsItemSystemNumberGivingClassification, or null if
        /// none is flagged.
        /// </summary>
        private ClassificationType GetSystemNumberGivingClassification()
        {
            return itemCache.Items<ClassificationType>().FirstOrDefault(t => t.IsItemSystemNumberGivingClassification);
        }

        /// <summary>
        /// Null maps to InvalidId, so a missing type yields the base-occurrence-only filter.
        /// </summary>
        private DbFilter IsSystemComponentFilter(ClassificationType systemNumberGivingClassification)
        {
            return IsSystemComponentFilter(systemNumberGivingClassification?.Id ?? InvalidId);
        }

    }
}
