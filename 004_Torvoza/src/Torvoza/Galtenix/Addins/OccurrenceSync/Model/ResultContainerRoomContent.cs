/*
 * Gathers the per-article sync results for one room and derives a header, a combined note,
 * failed-item lists, counts and an overall severity from them. All mutable state lives in a nested
 * holder. WithFilter returns a new view that shares that holder but hands a different category
 * predicate to every nested article result, so a result added through any view is seen by all
 * views sharing the holder. Every derived property is recomputed from NestedArticleResults on each
 * read; nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class ResultContainerRoomContent
    {
        private readonly ResultContainerRoomContentHolder stateHolder;
        /// <summary>
        /// Not applied directly; it is passed to WithFilter on each nested article result when
        /// NestedArticleResults is read.
        /// </summary>
        private readonly Predicate<ResultCategory> filter;

        public ResultContainerRoomContent(IAttributeConfigurationExtended roomConfig)
        {
            stateHolder = new ResultContainerRoomContentHolder(roomConfig);
            // Default view hides the NoGaltenixArticlesFound category from nested article results.
            filter = t => t != ResultCategory.NoGaltenixArticlesFound;
        }

        /// <summary>
        /// Used only by WithFilter. Sharing the holder means the room, the configuration and the
        /// added article results stay common to every filtered view.
        /// </summary>
        protected ResultContainerRoomContent(ResultContainerRoomContentHolder stateHodler, Predicate<ResultCategory> filter)
        {
            stateHolder = stateHodler;
            this.filter = filter;
        }

        public AbstractRoom RoomInDb
        {
            get { return stateHolder.RoomInDb; }
            set { stateHolder.RoomInDb = value; }
        }

        public IReadOnlyExternalItem RoomInModel
        {
            get { return stateHolder.RoomInModel; }
            set { stateHolder.RoomInModel = value; }
        }

        public string Header
        {
            get
            {
                // When the model room is missing, the key-attribute lookup is skipped and the text
                // is the quoted word Unknown. The same fallback applies to the database room
                // below.
                string modelRoomNumber = RoomInModel != null
                    ? string.Format(@"""{0}"" ({1} = ""{2}"")", RoomInModel.Label,
                        stateHolder.RoomConfig.ExternalAttributeKeyDefinition.Label,
                        RoomInModel.GetElementValue(stateHolder.RoomConfig.ExternalAttributeKeyDefinition).StringValue)
                    : @"""Unknown""";
                string galtenixRoomNumber = RoomInDb != null
                    ? string.Format(@"""{0}""", RoomInDb.RoomFunctionNumber)
                    : @"""Unknown""";

                // The count is the filtered partial-sync total. For example, 1 gives "1 instance
                // in Room ..." while 0 or 2 gives "instances".
                return string.Format("{0} instance{1} in Room {2} <-> Revit Room {3}:", SyncedPartiallyExternalItemsCount,
                    SyncedPartiallyExternalItemsCount != 1 ? "s" : string.Empty, galtenixRoomNumber, modelRoomNumber);
            }
        }

        public string CompleteNote
        {
            get
            {
                var sb = new System.Text.StringBuilder();
                // A room with no partially synced entries yields an empty string. Otherwise the
                // header comes first, followed by each nested note that is not blank.
                if (ContainsExceptions)
                {
                    sb.AppendLine(Header);
                    foreach (var resultArticle in NestedArticleResults)
                        if (!string.IsNullOrWhiteSpace(resultArticle.CompleteNote))
                            sb.AppendLine(resultArticle.CompleteNote);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Each read wraps the stored results in new filtered views, so a filter change needs no
        /// copying and always sees the latest additions.
        /// </summary>
        public IEnumerable<ResultContainerArticleContent> NestedArticleResults 
            => stateHolder.NestedArticleResults.Select(a => a.WithFilter(filter));

        /// <summary>
        /// Flattens the result containers of every partially synced entry of every filtered article
        /// result. An empty sequence here is what makes ContainsExceptions false.
        /// </summary>
        public IEnumerable<ResultContainer> SyncedPartially =>
            NestedArticleResults.SelectMany(
                nested => nested.SyncedPartially.SelectMany(x => x.ResultContainers));

        public bool ContainsExceptions => SyncedPartially.Any();

        /// <summary>
        /// Takes the model articles of each filtered article result that has at least one partially
        /// synced entry. Duplicates are not removed here.
        /// </summary>
        public IEnumerable<IReadOnlyExternalItem> FailedExternalArticles
            => NestedArticleResults.Where(
                nested => nested.SyncedPartially.Any()).SelectMany(
                    nested => nested.ArticlesInModel);

        public int SyncedPartiallyExternalItemsCount =>
            NestedArticleResults.Sum(ch => ch.SyncedPartiallyExternalItemsCount);

        /// <summary>
        /// Error outranks Warning, which outranks Completed. A room with no article results counts
        /// as Completed, because both Any checks are false.
        /// </summary>
        public ResultSeverity Severity
        {
            get
            {
                if (!NestedArticleResults.Any(x => x.Severity == ResultSeverity.Error))
                {
                    return NestedArticleResults.Any(x => x.Severity == ResultSeverity.Warning) ?
                        ResultSeverity.Warning : ResultSeverity.Completed;
                }

                return ResultSeverity.Error;
            }
        }

        /// <summary>
        /// Stores the unfiltered result in the shared holder. The filter is applied only when
        /// results are read back.
        /// </summary>
        public void Add(ResultContainerArticleContent nestedResult)
        {
            stateHolder.NestedArticleResults.Add(nestedResult);
        }

        public ResultContainerRoomContent WithFilter(Predicate<ResultCategory> newFilter)
        {
            return new ResultContainerRoomContent(stateHolder, newFilter);
        }

        /// <summary>
        /// Holds the state that all filtered views of one room share. RoomConfig and the list
        /// reference are fixed at construction, while the two room references stay settable.
        /// </summary>
        protected class ResultContainerRoomContentHolder
        {
            public ResultContainerRoomContentHolder(IAttributeConfigurationExtended roomConfig)
            {
                RoomConfig = roomConfig;
                NestedArticleResults = new List<ResultContainerArticleContent>();
            }

            public IAttributeConfigurationExtended RoomConfig { get; private set; }

            public AbstractRoom RoomInDb { get; set; }

            public IReadOnlyExternalItem RoomInModel { get; set; }

            public IList<ResultContainerArticleContent> NestedArticleResults { get; private set; }
        }
    }
}
