using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Instances that have been matched with occurrences in the Galtenix database. Allows you to get info about links
    /// between instances and occurrences.
    /// </summary>
    public class MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom>
        : IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {

        #region Private fields

        /// <summary>
        /// External instances which have been matched with Galtenix rooms and articles
        /// </summary>
        private readonly IList<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
            matchedRooms;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Holds per-room match results and derives the sync summary from them. Every property
        /// below is recomputed from the rooms on each access, so results reflect the current link
        /// state of the instance groups rather than a snapshot taken at construction.
        /// </summary>
        public MatchedInstancesContainer(
            IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
                matchedInstancesInRooms)
        {
            // A caller-supplied list is kept as is, without copying, so later changes to that list
            // show through every property. Any other sequence is enumerated exactly once here, so
            // a lazy query is not re-run on each property access. A null argument throws at
            // ToList.
            matchedRooms =
                matchedInstancesInRooms as IList<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle,
                    TExternalRoom>> ??
                matchedInstancesInRooms.ToList();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// External instances which have been matched with Galtenix rooms
        /// </summary>
        [NotNull]
        public IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
            MatchedRooms => matchedRooms;

        /// <summary>
        /// Groups of instances that match occurrences, grouped by occurrences.
        /// </summary>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, RoomArticleOccurrence>>
            MatchedGroupsOfInstances => MatchedRooms.SelectMany(roomContent =>
                roomContent.MatchedArticlesContent.SelectMany(articleContent => articleContent.MatchedGroupsOfInstances)
                );

        /// <summary>
        /// Occurrences
        /// </summary>
        public IEnumerable<IRoomArticleOccurrence> MatchedOccurrences => MatchedRooms.SelectMany(roomContent =>
            roomContent.MatchedArticlesContent.SelectMany(
                articleContent => articleContent.MatchedGroupsOfInstances.Select(
                    occurrenceContent => occurrenceContent.GaltenixItem).IgnoreNulls().Concat(
                        articleContent.UnmatchedOccurrences)));

        /// <summary>
        /// Instances that have been matched with occurrences.
        /// </summary>
        public IEnumerable<TExternalInstance> MatchedInstances => MatchedRooms.SelectMany(roomContent =>
            roomContent.MatchedArticlesContent.SelectMany(
                articleContent => articleContent.MatchedGroupsOfInstances.SelectMany(
                    matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.SelectMany(
                        groupOfInstances => groupOfInstances))));

        /// <summary>
        /// Occurrences that have not been matched with any instances.
        /// </summary>
        public IEnumerable<RoomArticleOccurrence> NotMatchedOccurrences => MatchedRooms.SelectMany(roomContent =>
            roomContent.MatchedArticlesContent.SelectMany(
                articleContent => articleContent.UnmatchedOccurrences));

        /// <summary>
        /// Instances that are still not linked to occurrences.
        /// </summary>
        public IEnumerable<TExternalInstance> NotLinkedInstances => MatchedRooms.SelectMany(roomContent =>
            roomContent.MatchedArticlesContent.SelectMany(
                articleContent => articleContent.MatchedGroupsOfInstances.SelectMany(
                    matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.SelectMany(
                        groupOfInstances => groupOfInstances.NotLinkedInstances))));

        /// <summary>
        /// Occurrences whose matched instances are still not all linked to them.
        /// </summary>
        public IEnumerable<IRoomArticleOccurrence> NotLinkedOccurrences => MatchedRooms.SelectMany(roomContent =>
            roomContent.MatchedArticlesContent.SelectMany(
                articleContent => articleContent.MatchedGroupsOfInstances.Where(
                    matchedOccurrence => !ReferenceEquals(null, matchedOccurrence.GaltenixItem) &&
                        matchedOccurrence.GroupsOfExternalItems.Any(
                        groupOfInstances => groupOfInstances.NotLinkedInstances.Any()))
                        .Select(matchedOccurrence => matchedOccurrence.GaltenixItem)));

        /// <summary>
        /// The number of instances that have not been matched with any occurrence.
        /// </summary>
        public int UnmatchedInstancesCount => MatchedRooms.Sum(roomContent =>
            roomContent.MatchedArticlesContent.Sum(
                articleContent => articleContent.UnmatchedInstances.Count()));

        /// <summary>
        /// The number of linked instances.
        /// </summary>
        public int LinkedInstancesCount => MatchedRooms.Sum(roomContent =>
            roomContent.MatchedArticlesContent.Sum(
                articleContent => articleContent.MatchedGroupsOfInstances.Where(
                    matchedOccurrence => !ReferenceEquals(null, matchedOccurrence.GaltenixItem))
                    .Sum(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Sum(
                        groupOfInstances => groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Count()))));

        /// <summary>
        /// The number of linked occurrences.
        /// </summary>
        public int LinkedOccurrencesCount => MatchedRooms.Sum(roomContent =>
            roomContent.MatchedArticlesContent.Sum(
                articleContent => articleContent.MatchedGroupsOfInstances.Where(
                    matchedOccurrence => !ReferenceEquals(null, matchedOccurrence.GaltenixItem))
                    .Count(
                        matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Any(
                            groupOfInstances => groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Any()))));

        /// <summary>
        /// The number of matched instances that are not linked.
        /// </summary>
        public int MatchedNotLinkedInstancesCount => MatchedRooms.Sum(roomContent =>
            roomContent.MatchedArticlesContent.Sum(
                articleContent => articleContent.MatchedGroupsOfInstances.Where(
                    matchedOccurrence => !ReferenceEquals(null, matchedOccurrence.GaltenixItem))
                    .Sum(
                        matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Sum(
                            groupOfInstances => groupOfInstances.NotLinkedInstances.Count()))));

        /// <summary>
        /// The number of matched occurrences that have instances not linked to them.
        /// </summary>
        public int MatchedNotLinkedOccurrencesCount => MatchedRooms.Sum(roomContent =>
            roomContent.MatchedArticlesContent.Sum(
                articleContent => articleContent.MatchedGroupsOfInstances.Where(
                    matchedOccurrence => !ReferenceEquals(null, matchedOccurrence.GaltenixItem))
                    .Count(
                        matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Any(
                            groupOfInstances => groupOfInstances.NotLinkedInstances.Any()))));

        /// <summary>
        /// The number of instances that are not linked to any occurrences.
        /// </summary>
        public int OnlyExternalInstancesCount =>
            // Total number of instances of non-linkable categories
            MatchedRooms.Sum(roomContent =>
                roomContent.MatchedArticlesContent.Sum(articleContent =>
                    articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence =>
                        ReferenceEquals(null, matchedOccurrence.GaltenixItem))
                        .Sum(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Sum(groupOfInstances =>
                            groupOfInstances.Quantity)))) +
            // Plus unmatched instances
            MatchedRooms.Sum(roomContent =>
                roomContent.MatchedArticlesContent.Sum(
                    articleContent => articleContent.UnmatchedInstances.Count()));

        /// <summary>
        /// The number of occurrences that are not matched with any instances.
        /// </summary>
        public int OnlyOccurrencesCount => MatchedRooms.Sum(roomContent =>
            roomContent.MatchedArticlesContent.Sum(
                articleContent => articleContent.UnmatchedOccurrences.Count()));

        /// <summary>
        /// The number of instances linked to occurrences, excessive to required.
        /// </summary>
        public int ExcessiveInstancesCount => MatchedRooms.Sum(roomContent =>
            roomContent.MatchedArticlesContent.Sum(
                articleContent => articleContent.MatchedGroupsOfInstances.Sum(
                    occurrenceContent => Math.Max(0, occurrenceContent.InstancesSurplus))));

        #endregion Properties

        #region IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance,TExternalArticle,TExternalRoom>> members

        /// <summary>
        /// Enumerates the matched rooms.
        /// </summary>
        /// <returns>An enumerator over the matched rooms in this collection.</returns>
        public IEnumerator<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
            GetEnumerator()
        {
            // Enumerates the same list the properties read, in the order the rooms were supplied.
            // Modifying a caller-owned list during enumeration makes the enumerator throw.
            return matchedRooms.GetEnumerator();
        }

        #endregion

        #region IEnumerable members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator delegates to the generic one, so both yield the same
            // rooms in the same order.
            return GetEnumerator();
        }

        #endregion
    }
}
