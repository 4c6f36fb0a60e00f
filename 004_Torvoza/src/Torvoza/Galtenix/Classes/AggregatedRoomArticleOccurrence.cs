/*
 * Groups the planned occurrences of one article in one room and derives totals, text summaries and
 * edit rights from them. The constructor copies the given occurrences into a private list.
 * Quantity, Comments, Priorities and ListTypes are computed from that list on every read. The two
 * storage-backed methods, AddOccurrence(int, …) and UpdateOccurrence, let a storage service do the
 * persistence and then bring the local list in line with what that service reports.
 */
namespace Torvoza.Galtenix.Classes
{
    using Addins;
    using AddIns;
    using Domain;
    using Infrastructure.Syntax;
    using Library;
    using Torvoza.Galtenix.Library;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class AggregatedRoomArticleOccurrence
    {
        private List<IAmPlannedOccurrence> occurrences;

        /// <summary>
        /// Room and article are required. A null occurrences sequence gives an empty list, and
        /// AddRange copies the elements into a new list owned by this object.
        /// </summary>
        public AggregatedRoomArticleOccurrence(global::Domain.AbstractRoom room, global::Domain.Article article, IEnumerable<IAmPlannedOccurrence> occurrences)
        {
            if (room == null)
            {
                throw new ArgumentNullException("room");
            }

            if (article == null)
            {
                throw new ArgumentNullException("article");
            }

            this.Room = room;
            this.Article = article;
            this.occurrences = new List<IAmPlannedOccurrence>();
            if (occurrences != null)
            {
                this.occurrences.AddRange(occurrences);
            }
        }

        public global::Domain.AbstractRoom Room { get; private set; }

        public global::Domain.Article Article { get; private set; }

        public IEnumerable<IAmPlannedOccurrence> Occurrences
        {
            get
            {
                return this.occurrences;
            }
        }

        public int Quantity
        {
            get
            {
                // Sums GrossQuantity, so an empty group reports 0.
                return this.occurrences.Sum(o => o.GrossQuantity);
            }
        }

        public string Comments
        {
            get
            {
                // Null and empty comments are dropped and duplicates are kept, e.g. "a", "", null,
                // "a" gives "a,a".
                return string.Join(",", this.occurrences.Select(o => o.Comment).Where(s => !string.IsNullOrEmpty(s)));
            }
        }

        public string Priorities
        {
            get
            {
                // Blank priorities are dropped and the rest deduplicated, e.g. "A", "A", " ", "B"
                // gives "A, B". DefaultIfEmpty supplies a single empty string, so no priorities
                // yields "".
                return string.Join(", ", this.occurrences.Select(o => o.Priority).Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().DefaultIfEmpty(string.Empty));
            }
        }

        public int NumberOfOccurrences
        {
            get
            {
                return this.occurrences.Count;
            }
        }

        public bool CanAddOccurrence
        {
            get
            {
                // A permission level above Modify forbids adding. Otherwise adding is allowed only
                // while the group has no occurrences yet.
                if (this.Article.UserPermission > PermissionLevel.Modify)
                {
                    return false;
                }

                return this.occurrences.Count == 0;
            }
        }

        public bool CanDeleteOccurrence
        {
            get
            {
                // An empty group cannot delete anything; otherwise every occurrence must be
                // editable.
                if (this.occurrences.Count > 0)
                {
                    return this.occurrences.All(o => o.IsEditable);
                }

                return false;
            }
        }

        public bool CanUpdateOccurrence
        {
            get
            {
                // One editable occurrence is enough; an empty group gives false.
                return this.occurrences.Any(o => o.IsEditable);
            }
        }

        public IEnumerable<int> ListTypes
        {
            get
            {
                // Occurrences without a list type are skipped, and each type appears once.
                return this.occurrences.Select(o => o.ListType).Where(t => t.HasValue).Select(t => t.Value).Distinct();
            }
        }

        public AggregatedRoomArticleOccurrence SetOccurrences(IEnumerable<IAmPlannedOccurrence> updatedOccurrences)
        {
            // Replaces the list with a new copy of the given sequence; a null argument makes
            // ToList throw.
            this.occurrences = updatedOccurrences.ToList();
            return this;
        }

        public AggregatedRoomArticleOccurrence AddOccurrence(IAmPlannedOccurrence newOccurrence)
        {
            this.occurrences.Add(newOccurrence);
            return this;
        }

        public AggregatedRoomArticleOccurrence RemoveOccurrence(IAmPlannedOccurrence dbItem)
        {
            // Nothing happens when the item is not in the list.
            if (this.occurrences.Contains(dbItem))
            {
                this.occurrences.Remove(dbItem);
            }

            return this;
        }

        public bool AddOccurrence(int quantity, IStorageAnyOccurrence occurrenceServiceProvider)
        {
            // The storage service creates and persists the occurrence. The local list grows only
            // when a value comes back, and the return value reports that.
            Result<IAmPlannedOccurrence> created = occurrenceServiceProvider.CreateOccurrence(this.Article, this.Room, quantity);
            if (created.HasValue)
            {
                this.AddOccurrence(created.Value);
            }

            return created.HasValue;
        }

        public bool UpdateOccurrence(int quantity, IStorageOccurrence occurrenceServiceProvider)
        {
            IEnumerable<IAmPlannedOccurrence> remaining;
            // The service decides which occurrences survive the update. The local list is replaced
            // with them even when the update reports failure.
            var result = occurrenceServiceProvider.TryUpdateQuantity(this.occurrences, quantity, out remaining);
            this.SetOccurrences(remaining);
            return result;
        }
    }
}
