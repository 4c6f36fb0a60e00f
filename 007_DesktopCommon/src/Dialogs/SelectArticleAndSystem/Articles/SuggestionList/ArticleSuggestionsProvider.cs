/*
 * Builds the settings for article suggestion lists: rows are sorted by article number, four
 * default columns are shown, and a search delegate creates a database filter each time the list
 * searches. For a system with no component, articles are matched through the system's
 * classification entries. Otherwise, and for an occurrence, articles are matched through the
 * classification entries of the occurrence's article. Non-empty search text adds an OR of
 * substring matches over four article fields, and that OR is ANDed with the classification filter.
 */
namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Articles.SuggestionList
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Frontend.Controls.WPF.Lists;

    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Property.Mapper;

    public class ArticleSuggestionsProvider : IArticleSuggestionsProvider
    {
        /// <summary>
        /// Used only by GetClassifications, to reload the occurrence and to query article
        /// classification maps.
        /// </summary>
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public ArticleSuggestionsProvider(ISqlExecuter executer, IProject project)
        {
            this.executer = executer;
            this.project = project;
        }

        /// <summary>
        /// Gets <see cref="ItemListParameters{T}"/> for article list,
        /// that appears when user clicks '+' button on <see cref="System"/> list.
        /// </summary>
        /// <param name="system"><see cref="System"/> to build <see cref="Article"/> list suggestion.</param>
        /// <returns>Parameters of the <see cref="Article"/> list.</returns>
        public ItemListParameters<Article> GenerateParametersFor(System system)
        {
            // A null system is rejected here, when the parameters are built. It is not rejected
            // later, when a search runs.
            ThrowIfSystemIsNull(system);

            return new ItemListParameters<Article>()
                .SortBy(
                    ItemPropertyMapperFactory.Create<Article>()
                        .GetProperty<string>(article => article.Number))

                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.ClassificationNumber);
                    cb.SetDefaultColumn(o => o.Number);
                    cb.SetDefaultColumn(o => o.Name);
                    cb.SetDefaultColumn(o => o.BimId);
                })
                .SearchFilter(searchText => BuildSystemSearchFilter(system, searchText));
        }

        /// <summary>
        /// Gets <see cref="ItemListParameters{T}"/> for article list,
        /// that appears when user clicks '+' button on <see cref="Occurrence"/> list.
        /// </summary>
        /// <param name="occurrence"><see cref="Occurrence"/> to build <see cref="Article"/> list suggestion.</param>
        /// <returns>Parameters of the <see cref="Article"/> list.</returns>
        public ItemListParameters<Article> GenerateParametersFor(Occurrence occurrence)
        {
            ThrowIfOccurrenceIsNull(occurrence);

            return new ItemListParameters<Article>()
                .SortBy(
                    ItemPropertyMapperFactory.Create<Article>()
                        .GetProperty<string>(article => article.Number))

                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.ClassificationNumber);
                    cb.SetDefaultColumn(o => o.Number);
                    cb.SetDefaultColumn(o => o.Name);
                    cb.SetDefaultColumn(o => o.BimId);
                })

                .SearchFilter(searchText => BuildOccurrenceSearchFilter(occurrence, searchText));
        }

        /// <summary>
        /// With searchText "ab", each of the four columns is matched against pattern "%ab%" with
        /// PostgreSQL's case-insensitive ILIKE. An article passes if any column matches.
        /// </summary>
        private static DbFilter TextSearchFilter(string searchText)
        {
            var mapper = ItemPropertyMapperFactory.Create<Article>();
            return new DbFilter(
                new DbFilterAttribute(
                    mapper.GetDbProperty<Article, string>(article => article.ClassificationNumber),
                    "ILIKE",
                    "%{0}%".FormatWith(searchText)))
                .Or(new DbFilter(
                    new DbFilterAttribute(
                        mapper.GetDbProperty<Article, string>(article => article.Number),
                        "ILIKE",
                        "%{0}%".FormatWith(searchText))))
                .Or(new DbFilter(
                    new DbFilterAttribute(
                        mapper.GetDbProperty<Article, string>(system => system.Name),
                        "ILIKE",
                        "%{0}%".FormatWith(searchText))))
                .Or(new DbFilter(
                    new DbFilterAttribute(
                        mapper.GetDbProperty<Article, string>(article => article.BimId),
                        "ILIKE",
                        "%{0}%".FormatWith(searchText))));
        }

        private static void ThrowIfSystemIsNull(System system)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }
        }

        private static void ThrowIfOccurrenceIsNull(Occurrence occurrence)
        {
            if (occurrence == null)
            {
                throw new ArgumentNullException("occurrence");
            }
        }

        /// <summary>
        /// Called by GetClassifications after the reload, so an occurrence without an article fails
        /// before its classifications are read.
        /// </summary>
        private static void ThrowIfArticleIsNull(Article article)
        {
            if (article == null)
            {
                throw new ArgumentNullException("article");
            }
        }

        private DbFilter BuildSystemSearchFilter(
            System system,
            string searchText)
        {
            DbFilter systemDbFilter;

            // A system with a component is handled as that component occurrence. The occurrence
            // path applies the search text itself, so its result is returned directly.
            if (system.SystemComponent == null)
            {
                // Selects ids of articles whose classification entry is the target of a
                // classification_entry_map row whose source is one of the given system's
                // classification entries.
                var query =
                    @"
                    select ac.article_id
                    from article_classification ac 
                    join classification_entry_map m ON (ac.classification_entry_id = m.to_entry_id)
                    join system_classification sc on (sc.classification_entry_id = m.from_entry_id)
                    where sc.system_id = {0}";

                systemDbFilter = DbFilter.For<Article>(
                    w => w.Where(a => a.Id)
                        .In(query.FormatWith(system.Id)));
            }
            else
            {
                return BuildOccurrenceSearchFilter(system.SystemComponent, searchText);
            }

            // Null or empty search text leaves only the classification filter.
            if (string.IsNullOrEmpty(searchText))
            {
                return systemDbFilter;
            }

            var searchFilter = TextSearchFilter(searchText);

            return systemDbFilter.And(searchFilter);
        }

        private DbFilter BuildOccurrenceSearchFilter(
            Occurrence occurrence,
            string searchText)
        {
            // Runs on every search, so the occurrence is reloaded and its classifications are read
            // each time the text changes.
            var classificationEntryIds = GetClassifications(occurrence)
                .Select(c => c.Id)
                .ToList();

            DbFilter occurrenceFilter;

            // For entry ids 4 and 7, the subquery condition becomes "IN (4, 7)". Articles are
            // matched when their classification is mapped from either entry.
            if (classificationEntryIds.Any())
            {
                var query =
                    @"
                    select article_id 
                    from article_classification ac 
                    join classification_entry_map m ON (ac.classification_entry_id = m.to_entry_id) 
                    where m.from_entry_id IN ({0})";

                occurrenceFilter = DbFilter.For<Article>(
                    w => w.Where(a => a.Id)
                        .In(query.FormatWith(string.Join(", ", classificationEntryIds))));
            }
            else
            {
                // With no classification entries, the literal "False" matches no article. ANDing
                // it with a text filter keeps the list empty.
                occurrenceFilter = new DbFilter("False");
            }

            if (string.IsNullOrEmpty(searchText))
            {
                return occurrenceFilter;
            }

            var searchFilter = TextSearchFilter(searchText);

            return occurrenceFilter.And(searchFilter);
        }

        private IEnumerable<ClassificationEntry> GetClassifications(Occurrence occurrence)
        {
            // Runs OccurrenceMapperBuilder's Reload on the occurrence before its Article is read.
            new OccurrenceMapperBuilder(
                    DbItemMapperManager.GetInstance<Occurrence>(), this.executer, project)
                        .Reload(occurrence);

            ThrowIfArticleIsNull(occurrence.Article);

            var classificationEntries = occurrence.Article.ClassificationEntries;

            // Only a null collection triggers the query; an empty loaded collection is returned as
            // is. The query takes the ArticleClassificationMap rows for the article id, includes
            // each row's ClassificationEntry, and keeps those entries.
            if (classificationEntries == null)
            {
                classificationEntries = new DbItemMapperBuilderBase<ArticleClassificationMap>(
                        DbItemMapperManager.GetInstance<ArticleClassificationMap>(), executer)
                    .Filter(f => f.Where(scm => scm.ArticleId).IsEqualTo(occurrence.Article.Id))
                    .Including(map => map.ClassificationEntry)
                    .Get()
                    .Select(articleClassificationMap => articleClassificationMap.ClassificationEntry)
                    .ToList();
            }

            return classificationEntries;
        }     
    }
}
