/*
 * Combines the room results of a whole sync into totals: failed model instances, articles and
 * rooms, a combined note, a partial-sync count and a severity. Like the room content, every
 * property is recomputed from NestedRoomResults on each read. WithFilter builds a new total whose
 * rooms are filtered views sharing state with the originals.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Infrastructure.Extensions;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class ResultContainerTotal : IResultContainerTotal
    {
        public ResultContainerTotal()
            : this(Enumerable.Empty<ResultContainerRoomContent>())
        {
        }

        /// <summary>
        /// Copies into a new list, so adding rooms to a filtered total does not change the total it
        /// came from. The room views inside it still share their holders.
        /// </summary>
        private ResultContainerTotal(IEnumerable<ResultContainerRoomContent> nestedResults)
        {
            NestedRoomResults = new List<ResultContainerRoomContent>(nestedResults);
        }

        public IEnumerable<IReadOnlyExternalItem> FailedExternalInstances
            => NestedRoomResults.SelectMany(
                r => r.NestedArticleResults.SelectMany(
                    a => a.SyncedPartially.SelectMany(
                        o => o.ModelItems)));

        /// <summary>
        /// Articles that fail in several rooms are de-duplicated by Label through
        /// DistinctByOrEmpty.
        /// </summary>
        public IEnumerable<IReadOnlyExternalItem> FailedExternalArticles
            => NestedRoomResults.SelectMany(
                nested => nested.FailedExternalArticles).DistinctByOrEmpty(a => a.Label);

        /// <summary>
        /// Lists each room that has at least one partially synced entry. RoomInModel is not
        /// checked, so a room with no model match contributes null.
        /// </summary>
        public IEnumerable<IReadOnlyExternalItem> FailedExternalRooms
            => NestedRoomResults.Where(
                nested => nested.SyncedPartially.Any()).Select(
                    nested => nested.RoomInModel);

        public virtual string CompleteNote
        {
            get
            {
                // Every room adds a line break even when its note is empty, so rooms with no
                // exceptions appear as blank lines.
                var sb = new System.Text.StringBuilder(string.Empty);
                foreach (var resultRoom in NestedRoomResults)
                    sb.AppendLine(resultRoom.CompleteNote);
                return sb.ToString();
            }
        }

        public bool ContainsExceptions => NestedRoomResults.Any(nested => nested.ContainsExceptions);

        public IList<ResultContainerRoomContent> NestedRoomResults { get; private set; }

        public int SyncedPartiallyExternalItemsCount =>
            NestedRoomResults.Sum(ch => ch.SyncedPartiallyExternalItemsCount);

        /// <summary>
        /// Same precedence as for a room: any Error wins, then any Warning, otherwise Completed,
        /// including when there are no rooms.
        /// </summary>
        public ResultSeverity Severity
        {
            get
            {
                if (!NestedRoomResults.Any(x => x.Severity == ResultSeverity.Error))
                {
                    return NestedRoomResults.Any(x => x.Severity == ResultSeverity.Warning) ?
                        ResultSeverity.Warning : ResultSeverity.Completed;
                }

                return ResultSeverity.Error;
            }
        }

        /// <summary>
        /// The new predicate replaces each room's current filter; it is not combined with it.
        /// </summary>
        public ResultContainerTotal WithFilter(Predicate<ResultCategory> newFilter) 
            => new ResultContainerTotal(NestedRoomResults.Select(r => r.WithFilter(newFilter)));
    }
}
