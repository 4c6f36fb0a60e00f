/*
 * Collects per-occurrence sync results for one article and renders them as a text report with a
 * header line and indented notes. Results are appended to a holder that every view created by
 * WithFilter shares, while each view applies its own status predicate. Aggregated merges results
 * whose occurrence key (article id, list type, gross quantity) and joined model labels match.
 * Header and CompleteNote build the report from these merged groups, and Severity ranks all
 * results with no filter applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Model;
using AddIns;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>Пакет мутабельных полей, хранящих результат синхронизации задачи, связанной с определённой артикулом в БД Galtenix.
    /// Мутабельное состояние находится в <see cref="ResultContainerArticleContentHolder"/>.</summary>
    public class ResultContainerArticleContent
    {
        /// <summary>
        /// One merged group of results sharing a key; its GaltenixItem and ModelItems are taken
        /// from the group's first result.
        /// </summary>
        public class AggregatedResultContainer
        {
            private IList<ResultContainer> resultContainers;

            public IEnumerable<ResultContainer> ResultContainers
            {
                // An unset field reads as an empty sequence without storing anything.
                get => resultContainers ?? Enumerable.Empty<ResultContainer>();
                // A value that is already an IList is kept by reference, so later changes to the
                // caller's list show here; other sequences are copied and null becomes an empty
                // list.
                set => resultContainers = value as IList<ResultContainer> ?? value?.ToList() ?? Enumerable.Empty<ResultContainer>().ToList();
            }

            public IAmPlannedOccurrence GaltenixItem { get; set; }

            /// <summary>
            /// Zero when no occurrence is attached.
            /// </summary>
            public int PlannedQuantity => GaltenixItem?.GrossQuantity ?? 0;

            private IList<IReadOnlyExternalItem> modelItems;

            public IEnumerable<IReadOnlyExternalItem> ModelItems
            {
                get => modelItems ?? Enumerable.Empty<IReadOnlyExternalItem>();
                // Same rule as ResultContainers: an IList is kept by reference, anything else is
                // copied, and null becomes empty.
                set => modelItems = value as IList<IReadOnlyExternalItem> ?? (value ?? Enumerable.Empty<IReadOnlyExternalItem>()).ToList();
            }
        }

        /// <summary>Отступ для основного уровня</summary>
        protected const byte IndentLevel = 1;
        /// <summary>Отступ для записей внутри контейнера</summary>
        protected const byte NotesIndentSize = 2;
        
        /// <summary>Создает новый <see cref="ResultContainerArticleContent"/> и его <see cref="ResultContainerArticleContentHolder"/></summary>
        public ResultContainerArticleContent(IAttributeConfigurationExtended articleConfig)
        {
            // By default a view shows every result except Completed ones.
            stateHolder = new ResultContainerArticleContentHolder(articleConfig);
            filter = t => t != ResultCategory.Completed;
        }

        /// <summary>Создает новый <see cref="ResultContainerArticleContent"/> на базе некоторого <see cref="ResultContainerArticleContentHolder"/> с новым фильтром</summary>
        protected ResultContainerArticleContent(ResultContainerArticleContentHolder stateHolder, Predicate<ResultCategory> filter)
        {
            // The holder is shared, so results added through this view or the one it was created
            // from are visible to both.
            this.stateHolder = stateHolder;
            this.filter = filter;
        }

        /// <summary>Storage containing the state of the sync result</summary>
        protected class ResultContainerArticleContentHolder
        {
            private IList<IReadOnlyExternalItem> articlesInModel;

            /// <summary>Синхронизируемый с моделью связанный с задачей артикул из БД Galtenix.</summary>
            public Article ArticleInDb { get; set; }

            /// <summary>Соответствующий для синхронизации связанный с задачей артикул из модели.</summary>
            public IEnumerable<IReadOnlyExternalItem> ArticlesInModel
            {
                // The empty list is created on first read and stored, so later reads return the
                // same instance.
                get => articlesInModel ?? (articlesInModel = new List<IReadOnlyExternalItem>());
                set => articlesInModel = value == null ? new List<IReadOnlyExternalItem>() : value as IList<IReadOnlyExternalItem> ?? value.ToList();
            }

            public ResultContainerArticleContentHolder(IAttributeConfigurationExtended articleConfig)
            {
                ArticleConfig = articleConfig;
                // The results list starts empty; only AddSingleItemResult appends to it.
                SyncedItems = new List<ResultContainer>();
            }

            /// <summary>Конфигурация для этого артикля</summary>
            public IAttributeConfigurationExtended ArticleConfig { get; private set; }

            /// <summary>Результат синхронизации БД Galtenix и модели.</summary>
            public IList<ResultContainer> SyncedItems { get; private set; }
        }

        /// <summary>holder with our state</summary>
        private readonly ResultContainerArticleContentHolder stateHolder;
        
        /// <summary>Filter expression to show only filtered results</summary>
        private readonly Predicate<ResultCategory> filter;

        /// <summary>Синхронизируемый с моделью связанный с задачей артикул из БД Galtenix.</summary>
        public Article ArticleInDb
        {
            get => stateHolder.ArticleInDb;
            set => stateHolder.ArticleInDb = value;
        }

        /// <summary>Соответствующий для синхронизации связанный с задачей артикул из модели.</summary>
        public IEnumerable<IReadOnlyExternalItem> ArticlesInModel
        {
            get => stateHolder.ArticlesInModel;
            set => stateHolder.ArticlesInModel = value;
        }

        /// <summary>Заголовок к <see cref="CompleteNote"/>.</summary>
        public string Header
        {
            get
            {
                // One planned quantity per distinct occurrence of a row; an occurrence with several
                // results counts once.
                var planned = SyncedItems
                    .SelectMany(res => Enumerable.Repeat(res.PlannedQuantity, res.ResultContainers.Select(c => c.GaltenixItem).Distinct().Count())).ToList();
                // Distinct model labels are sorted, quoted and comma-joined, followed by the key
                // attribute's label and the value read from the first model article. For example,
                // labels B, A, A give "\"A\", \"B\"". Without model articles the text is
                // "\"Unknown\"".
                var articlesAggregated = ArticlesInModel.Any()
                    ? $"{ArticlesInModel.Select(t => t.Label).Distinct().OrderBy(name => name).Select(n => "\"" + n + "\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next)} ({stateHolder.ArticleConfig.ExternalAttributeKeyDefinition.Label} = \"{ArticlesInModel.First().GetElementValue(stateHolder.ArticleConfig.ExternalAttributeKeyDefinition).StringValue}\")"
                    : "\"Unknown\"";

                // Uses the database article's Number, or "\"Unknown\"" when no article is set.
                var articleAggregated = ArticleInDb != null ? $"\"{ArticleInDb.Number}\"" : "\"Unknown\"";
                var prefix = new string(' ', NotesIndentSize);

                // The instance count comes from the filtered groups, while planned spans all
                // groups. For example, planned [5, 3, 3] prints "11 planned: 1(x5) + 2(x3)", with
                // quantities in descending order. When every quantity is zero, only the sum is
                // printed. A plural "s" is added when there is more than one instance or more than
                // one distinct model label.
                return $"{prefix}{SyncedPartiallyExternalItemsCount} instance{(SyncedPartiallyExternalItemsCount > 1 ? "s" : string.Empty)} " +
                       $"({planned.Sum()} planned" +
                       $"{(planned.Any(x => x > 0) ? ": " + planned.GroupBy(q => q).OrderByDescending(g => g.Key).Select(g => $"{g.Count()}(x{g.Key})").DefaultIfEmpty(string.Empty).Aggregate((res, next) => $"{res} + {next}") : string.Empty)}) " +
                       $"of type{(ArticlesInModel.DistinctByOrEmpty(a=>a.Label).Count() > 1 ? "s" : string.Empty)} " +
                       $"Item {articleAggregated} <-> {articlesAggregated}:";
            }
        }

        /// <summary>Критическая ошибка синхронизации для подробностей.</summary>
        public string CompleteNote
        {
            get
            {
                var sb = new StringBuilder(string.Empty);
                // With no results passing the filter, the note is an empty string and no header is
                // written.
                if (SyncedPartially.Any())
                {
                    sb.AppendLine(Header);
                    // Each result renders its own note at indent level IndentLevel + 1 with step
                    // NotesIndentSize. Identical notes are printed once, and the notes are joined
                    // by "\n".
                    sb.AppendLine(SyncedPartially
                        .SelectMany(g => g.ResultContainers.Select(c => c.GetExceptionNote(NotesIndentSize, IndentLevel + 1)))
                        .Distinct()
                        .DefaultIfEmpty(string.Empty).Aggregate((res, next) => $"{res}\n{next}")); 
                }

                return sb.ToString();
            }
        }

        /// <summary>All results from the state holder</summary>
        public IEnumerable<AggregatedResultContainer> SyncedItems => Aggregated(stateHolder.SyncedItems);

        /// <summary>Синхронизированные (полностью или частично) со списками БД элементы.</summary>
        public IEnumerable<AggregatedResultContainer> SyncedPartially => Aggregated(stateHolder.SyncedItems.Where(c => filter(c.Status)));

        /// <summary>Колличество синхронизированных внешних элементов.</summary>
        public int SyncedPartiallyExternalItemsCount => SyncedPartially.Sum(res => res.ResultContainers.SelectMany(c => c.ModelItems).Distinct().Count());

        /// <summary>
        /// Looks at every stored result and ignores this view's filter. Error outranks Warning,
        /// which outranks Completed.
        /// </summary>
        public ResultSeverity Severity
        {
            get
            {
                if (stateHolder.SyncedItems.Any(x => x.Severity == ResultSeverity.Error))
                    return ResultSeverity.Error;
                if (stateHolder.SyncedItems.Any(x => x.Severity == ResultSeverity.Warning))
                    return ResultSeverity.Warning;
                return ResultSeverity.Completed;
            }
        }

        /// <summary>Add new result of sync</summary>
        public void AddSingleItemResult(ResultContainer syncedItemResult)
        {
            // Appends to the shared holder, so every view made by WithFilter sees the new result.
            stateHolder.SyncedItems.Add(syncedItemResult);
        }

        public override string ToString()
        {
            // Returns an empty string when no result passes the filter.
            return CompleteNote;
        }

        /// <summary>Включить в себя только результаты с определённом статусом</summary>
        public ResultContainerArticleContent WithFilter(Predicate<ResultCategory> newFilter)
        {
            // Returns a new view over the same state, so nothing is copied and later additions
            // appear in both views.
            return new ResultContainerArticleContent(stateHolder, newFilter);
        }

        /// <summary>Паковать Occurrences с одинаковым квантити</summary>
        private static IEnumerable<AggregatedResultContainer> Aggregated(IEnumerable<ResultContainer> results)
        {
            // Anonymous-type keys compare by value, so results with equal article id, list type,
            // gross quantity and joined model labels end up in one group. A result without an
            // occurrence falls back to the key (0, null, 0), and the casts make that fallback the
            // same anonymous type as the real key. Labels are joined in their stored order, so the
            // same labels in a different order form separate groups. For example, two results for
            // article 7, list type 1, quantity 2 with model labels "A, B" merge into one group
            // holding both results.
            return results
                .Select(x => new
                {
                    ResultContainer = x,
                    GaltenixItemKey = x.GaltenixItem != null
                        ? new { x.GaltenixItem.ArticleId, x.GaltenixItem.ListType, x.GaltenixItem.GrossQuantity }
                        : new { ArticleId = (int?)0, ListType = (int?)null, GrossQuantity = 0 },
                    ModelItemsKey = x.ModelItems.Select(mInstance => mInstance.Label).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next)
                })
                .Select(x => new { x.ResultContainer, UniqueKey = new { x.GaltenixItemKey.ArticleId, x.GaltenixItemKey.ListType, x.GaltenixItemKey.GrossQuantity, x.ModelItemsKey } })
                .GroupBy(x => x.UniqueKey, x => x.ResultContainer)
                .Select(g => new AggregatedResultContainer
                {
                    GaltenixItem = g.First().GaltenixItem,
                    ModelItems = g.First().ModelItems,
                    ResultContainers = g
                });
        }
    }
}
