/*
 * Builds DbFilter conditions that select occurrences, articles, products or systems linked to a
 * classification entry or to any entry below it in the classification tree. Each subtree match is
 * written as SQL that tests the entry id itself and also every child_id that
 * classification_entry_tree_helper lists under it as parent_id. The tables consulted follow the
 * flags on the entry's ClassificationType: item classifications go through article_classification,
 * occurrence classifications through occurrence_classification, and product classifications
 * through offered_article_classification. GetSystemComponentsFilter and GetProductsFilter reuse
 * GetArticlesFilter and GetOccurrenceFilter, embedding their query text and parameters as
 * subqueries.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain
{
    public static class ClassificationEntryFilters
    {
        /// <summary>
        /// Returns system-component occurrences classified under the entry. The type flags are
        /// tested in order, so a type that is both an occurrence and an item classification takes
        /// the occurrence branch. Any type that is neither throws NotSupportedException.
        /// </summary>
        public static DbFilter GetSystemComponentsFilter(ClassificationEntry classificationEntry)
        {
            DbFilter occurrenceSubFilter = OccurrenceFilters.GetIsSystemComponentFilter();

            if (classificationEntry.ClassificationType.IsOccurrenceSystemNumberGivingClassification
                || classificationEntry.ClassificationType.IsOccurrenceClassification)
            {
                // Article matches are left out, so only occurrence_classification rows decide. The
                // system-component condition is then ANDed on.
                return GetOccurrenceFilter(classificationEntry, IncludeArticleClassificationMatches.No)
                    .And(occurrenceSubFilter);
            }
            else if (classificationEntry.ClassificationType.IsItemClassification)
            {
                // None keeps only direct article_classification matches, so this subquery does not
                // reach back into occurrences or products.
                DbFilter articleSubFilter = GetArticlesFilter(classificationEntry, IncludeIndirectMatches.None);

                // The article filter's text becomes the WHERE clause of a subquery over article,
                // and its parameters are passed along unchanged.
                return DbFilter.For<Occurrence>(f => f
                    .Where(o => o.Article)
                    .IsEqualToSubQuery($"ANY(ARRAY(SELECT article_id FROM article WHERE {articleSubFilter.Query}))", articleSubFilter.Parameters))
                    .And(occurrenceSubFilter);
            }
            else
            {
                throw new NotSupportedException($"The classification entry {classificationEntry.CodeAndName} did not support this operation.");
            }
        }

        /// <summary>
        /// Builds up to three alternative Article conditions and ORs them. A type carrying several
        /// flags contributes several branches, and any branch that is not built is passed as null.
        /// Direct item matches do not depend on includeIndirectMatches.
        /// </summary>
        public static DbFilter GetArticlesFilter(ClassificationEntry classificationEntry, IncludeIndirectMatches includeIndirectMatches)
        {
            DbFilter articleFilter = null;
            DbFilter occurrenceFilter = null;
            DbFilter productFilter = null;

            if (classificationEntry.ClassificationType.IsItemClassification)
            {
                // :classificationId is bound once and used twice, for the entry itself and for its
                // descendants.
                articleFilter = DbFilter.For<Article>(f => f
                    .Where(a => a.Id)
                    .In(@"SELECT article_id FROM article_classification WHERE classification_entry_id = :classificationId OR 
classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id = :classificationId)", 
                        new Infrastructure.Data.ParamDictionary() { { "classificationId", classificationEntry.Id } }
                    ));
            }

            if (classificationEntry.ClassificationType.IsOccurrenceClassification)
            {
                // An article qualifies when some occurrence matches the occurrence filter. That
                // filter keeps article-classification matches, so it also accepts occurrences
                // whose article is classified under the entry.
                if (includeIndirectMatches == IncludeIndirectMatches.All
                    || includeIndirectMatches == IncludeIndirectMatches.ViaOccurrence)
                {
                    occurrenceFilter = DbFilter.For<Article>(f => f.WhereExists<Occurrence>(GetOccurrenceFilter(classificationEntry, IncludeArticleClassificationMatches.Yes)));
                }
            }

            if (classificationEntry.ClassificationType.IsProductClassification)
            {
                if (includeIndirectMatches == IncludeIndirectMatches.All
                    || includeIndirectMatches == IncludeIndirectMatches.ViaProduct)
                {
                    // Products count when offered_article_classification links them to the entry
                    // or to one of its descendants.
                    var classificationIdCondition = DbFilter.For<Product>(f => f.Where(o => o.Id)
                        .In("SELECT offered_article_id FROM offered_article_classification WHERE classification_entry_id = :classificationId OR \r\nclassification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id = :classificationId)",
                        new[] { new KeyValuePair<string, object>("classificationId", classificationEntry.Id) }));

                    productFilter = DbFilter.For<Article>(f => f
                    .WhereExists<Product>(classificationIdCondition));
                }
            }
            
            // Example: an item-and-occurrence type with IncludeIndirectMatches.None yields
            // Or(articleFilter, null, null).
            return DbFilter.Or(articleFilter, occurrenceFilter, productFilter);
        }

        /// <summary>
        /// Single-entry form; by default it also accepts matches through the occurrence's article.
        /// </summary>
        public static DbFilter GetOccurrenceFilter(ClassificationEntry classificationEntry, IncludeArticleClassificationMatches includeArticleMatches = IncludeArticleClassificationMatches.Yes)
            => GetOccurrenceFilter(new[] { classificationEntry }, includeArticleMatches);

        /// <summary>
        /// Product-type entries match products that are directly classified. Every entry then ORs
        /// in products whose article passes GetArticlesFilter with all indirect routes. Here the
        /// entry id is formatted into the SQL text instead of being bound.
        /// </summary>
        public static DbFilter GetProductsFilter(ClassificationEntry entry)
        {
            DbFilter productFilter = DbFilter.Empty;

            if (entry.ClassificationType.IsProductClassification)
            {
                string query =
                    $@"SELECT offered_article_id FROM offered_article_classification WHERE classification_entry_id IN({entry.Id}) OR 
classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({entry.Id}))";

                productFilter = DbFilter.For<Product>(f => f
                    .Where(p => p.Id)
                    .In(query));
            }

            DbFilter articleFilter = GetArticlesFilter(entry, IncludeIndirectMatches.All);

            // A null or empty article filter is skipped, since concatenating it would leave "WHERE
            // " with nothing after it.
            if (articleFilter != null && !articleFilter.IsEmpty)
            {
                var articleProductFilter = DbFilter.For<Product>(
                    f => f.Where(p => p.Article)
                        .In("SELECT article_id FROM article WHERE " + articleFilter.Query, articleFilter.Parameters)
                );

                // For non-product types, productFilter is still DbFilter.Empty at this point.
                productFilter = DbFilter.Or(productFilter, articleProductFilter);
            }

            return productFilter;
        }

        /// <summary>
        /// Matches systems whose id appears in system_classification for the entry or its
        /// descendants. The classification type is not checked.
        /// </summary>
        public static DbFilter GetSystemsFilter(ClassificationEntry entry)
        {
            DbFilter articleSystemFilter = DbFilter.For<System>(
                f => f.Where(s => s.Id).IsEqualToSubQuery(
@"ANY(ARRAY(SELECT system_id 
FROM system_classification 
WHERE classification_entry_id = :parent OR classification_entry_id IN 
    (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id = :parent)))",
                        new[] { new KeyValuePair<string, object>("parent", entry.Id) }
                ));

            return articleSystemFilter;
        }

        public static DbFilter GetSystemsWithoutSystemComponentFilter(ClassificationEntry entry)
        {
            // Narrows to systems with no SystemComponent before ANDing the classification match.
            DbFilter systemFilter = DbFilter.For<Domain.System>(f => f.Where(s => s.SystemComponent).IsNull());

            return systemFilter.And(GetSystemsFilter(entry));
        }

        /// <summary>
        /// Selects whether an occurrence filter also accepts occurrences whose article is
        /// classified under the given entries.
        /// </summary>
        public enum IncludeArticleClassificationMatches
        {
            Yes,
            No
        }

        /// <summary>
        /// Chooses which indirect routes GetArticlesFilter follows for occurrence and product
        /// classifications.
        /// </summary>
        public enum IncludeIndirectMatches
        {
            ViaOccurrence,
            ViaProduct,
            None,
            All
        }

        /// <summary>
        /// The enum is cast to int and compared with &lt;=, so any entry whose permission value is
        /// at or below the requested level passes.
        /// </summary>
        public static DbFilter GetUserClassificationFilter(PermissionLevel forPermissionLevel)
        {
            return new DbFilter($"classification_entry.id in (select id from classification_entry_user_can_set_view where permission <= {(int)forPermissionLevel})");
        }

        /// <summary>
        /// Without a choice, occurrences whose item is classified under the entries count too
        /// (an item classification holds no occurrence rows of its own).
        /// </summary>
        public static DbFilter GetOccurrenceFilter(IEnumerable<ClassificationEntry> entries, IncludeArticleClassificationMatches includeArticleMatches = IncludeArticleClassificationMatches.Yes)
        {
            // An empty input yields DbFilter.Empty instead of an invalid "IN ()" clause.
            if (!entries.Any())
            {
                return DbFilter.Empty;
            }

            ClassificationType firstType = entries.First().ClassificationType;

            // Entries of mixed classification types also yield DbFilter.Empty. The comparison uses
            // Object.Equals, so it relies on ClassificationType's own Equals.
            if (!entries.All(entry => Object.Equals(entry.ClassificationType, firstType)))
            {
                return DbFilter.Empty;
            }
            DbFilter occurrenceFilter = null;
            // Example: entries with ids 4 and 9 give "4, 9", which is used in both IN lists.
            string ids = String.Join(", ", entries.Select(e => e.Id));

            string query =
                $@"SELECT occurrence_id FROM occurrence_classification WHERE classification_entry_id IN ({ids}) OR classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({ids}))";

            occurrenceFilter = DbFilter.For<Occurrence>(
                f => f.Where(o => o.Id)
                    .In(query)
            );

            if (includeArticleMatches == IncludeArticleClassificationMatches.Yes)
            {
                occurrenceFilter = IncludeArticleClassificationMatchesFilter(ids, occurrenceFilter);
            }

            return occurrenceFilter;
        }

        /// <summary>
        /// ORs the given occurrence filter with occurrences whose article is classified under the
        /// same ids or their descendants.
        /// </summary>
        private static DbFilter IncludeArticleClassificationMatchesFilter(string ids, DbFilter filter)
        {
            string articlefilter = $@"SELECT article_id FROM article_classification WHERE classification_entry_id IN ({ids}) OR classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({ids}))";

            filter = filter.Or(DbFilter.For<Occurrence>(f => f.Where(o => o.Article)
                   .In(articlefilter))
                   );

            return filter;
        }
    }
}
