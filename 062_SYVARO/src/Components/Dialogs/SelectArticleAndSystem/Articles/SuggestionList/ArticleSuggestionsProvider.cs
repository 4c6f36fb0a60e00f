/*
 * Builds the configuration for an article suggestion list: a sort by number, four default columns,
 * and a search filter that limits articles to those linked through classification mappings to a
 * given system or occurrence. The filter delegate runs with each search text. It resolves the base
 * classification filter and, when text is present, ANDs it with a case-insensitive substring match
 * over the four columns. A system that has a SystemComponent is handled as that occurrence. For an
 * occurrence, the occurrence is reloaded, and its article's classification entries, read from the
 * article or queried through ArticleClassificationMap, feed an IN subquery over
 * classification_entry_map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Lists;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.ORM;
using Infrastructure.Extensions;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles.SuggestionList {
    public class ArticleSuggestionsProvider : IArticleSuggestionsProvider {
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public ArticleSuggestionsProvider(ISqlExecuter executer, IProject project) {
            this.executer = executer;
            this.project = project;
        }

        public ItemListParameters<Article> GenerateParametersFor(Domain.System system) {
            // Null is rejected here, when the parameters are built, not later when the filter
            // delegate first runs.
            ThrowIfSystemIsNull(system);

            return new ItemListParameters<Article>()
                   .SortBy(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetProperty(x => x.Number))
                   .DefaultColumns(cb => {
                       cb.SetDefaultColumn(o => o.ClassificationNumber);
                       cb.SetDefaultColumn(o => o.Number);
                       cb.SetDefaultColumn(o => o.Name);
                       cb.SetDefaultColumn(o => o.BimId);
                   })
                   .SearchFilter(searchText => BuildSystemSearchFilter(system, searchText));
        }

        public ItemListParameters<Article> GenerateParametersFor(Occurrence occurrence) {
            ThrowIfOccurrenceIsNull(occurrence);

            return new ItemListParameters<Article>()
                   .SortBy(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>().GetProperty(x => x.Number))
                   .DefaultColumns(cb => {
                       cb.SetDefaultColumn(o => o.ClassificationNumber);
                       cb.SetDefaultColumn(o => o.Number);
                       cb.SetDefaultColumn(o => o.Name);
                       cb.SetDefaultColumn(o => o.BimId);
                   })
                   .SearchFilter(searchText => BuildOccurrenceSearchFilter(occurrence, searchText));
        }

        private static DbFilter TextSearchFilter(string searchText) {
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();

            // Each column is compared with ILIKE against the text wrapped in percent signs. For
            // "pump" every column is tested against "%pump%", and a match in any one column keeps
            // the article.
            return new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText)))
                .Or(new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%".FormatWith(searchText))))
                .Or(new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))))
                .Or(new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.BimId), "ILIKE", "%{0}%".FormatWith(searchText))));
        }

        private static void ThrowIfSystemIsNull(Domain.System system) {
            if (system == null) {
                throw new ArgumentNullException(nameof(system));
            }
        }

        private static void ThrowIfOccurrenceIsNull(Occurrence occurrence) {
            if (occurrence == null) {
                throw new ArgumentNullException(nameof(occurrence));
            }
        }

        private static void ThrowIfArticleIsNull(Article article) {
            if (article == null) {
                throw new ArgumentNullException(nameof(article));
            }
        }

        private DbFilter BuildSystemSearchFilter(Domain.System system, string searchText) {
            DbFilter systemFilter = null;

            // Without a component, articles come from the system's own classification entries:
            // system_classification gives the from-entries, the map turns them into to-entries,
            // and article_classification yields the article ids.
            if (system.SystemComponent == null) {
                systemFilter = DbFilter.For<Article>(w =>
                    w.Where(a => a.Id).In("select ac.article_id from article_classification ac join classification_entry_map m ON (ac.classification_entry_id = m.to_entry_id) join system_classification sc on (sc.classification_entry_id = m.from_entry_id) where sc.system_id = {0}".FormatWith(system.Id))
                );
            }
            else {
                // A system with a component returns the component's occurrence filter directly,
                // and that filter already includes the text search.
                return BuildOccurrenceSearchFilter(system.SystemComponent, searchText);
            }

            // Null or empty search text returns only the classification filter, so the initial
            // empty search lists every linked article.
            if (string.IsNullOrEmpty(searchText)) {
                return systemFilter;
            }

            var searchFilter = TextSearchFilter(searchText);

            return systemFilter.And(searchFilter);
        }

        private DbFilter BuildOccurrenceSearchFilter(Occurrence occurrence, string searchText) {
            var classificationEntryIds = this.GetClassifications(occurrence).Select(c => c.Id).ToList();
            DbFilter classificationsFilter = null;

            // An article qualifies when one of its classification entries is a mapping target of
            // any entry of the occurrence's article. With entry ids 3 and 7 the subquery tests
            // from_entry_id IN (3, 7).
            if (classificationEntryIds.Any()) {
                classificationsFilter = DbFilter.For<Article>(w =>
                    w.Where(a => a.Id).In("select article_id from article_classification ac join classification_entry_map m ON (ac.classification_entry_id = m.to_entry_id) where m.from_entry_id IN ({0})".FormatWith(String.Join(", ", classificationEntryIds)))
                );
            }
            else {
                // With no classification entries the literal False filter matches no article, so
                // the list comes up empty instead of unfiltered.
                classificationsFilter = new DbFilter("False");
            }

            if (string.IsNullOrEmpty(searchText)) {
                return classificationsFilter;
            }

            var searchFilter = TextSearchFilter(searchText);

            return classificationsFilter.And(searchFilter);
        }

        private IEnumerable<ClassificationEntry> GetClassifications(Occurrence occurrence) {
            // The occurrence is reloaded each time the filter is built, so its Article comes from
            // the database before the null check.
            new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), this.executer, this.project).Reload(occurrence);

            // An occurrence without an article cannot supply classifications, so it raises
            // ArgumentNullException here.
            ThrowIfArticleIsNull(occurrence.Article);

            var articleClassification = occurrence.Article.ClassificationEntries;

            // When the article has no ClassificationEntries collection, the entries are queried
            // through ArticleClassificationMap by article id, with each ClassificationEntry
            // included. A non-null but empty collection is returned as it is.
            if (articleClassification == null) {
                var classifications = new DbItemMapperBuilder<ArticleClassificationMap>()
                    .Filter(f => f.Where(scm => scm.ArticleId).IsEqualTo(occurrence.Article.Id))
                    .Including(map => map.ClassificationEntry);

                return classifications.Get()
                    .Select(articleClassificationMap => articleClassificationMap.ClassificationEntry)
                    .ToList();
            }

            return articleClassification;
        }
    }
}
