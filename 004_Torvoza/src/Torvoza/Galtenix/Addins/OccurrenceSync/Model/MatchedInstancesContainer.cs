/*
 * Holds the per-room match results between planned occurrences and external instances, and derives
 * flattened lists and counts from them. Every property walks the same tree: room, then article
 * content, then matched group, then the groups of external items inside it, which yield instances.
 * The room list captured by the constructor is the only state. Nothing is cached, so each read or
 * enumeration walks the tree again and reflects the current contents of the underlying
 * collections. A matched group whose GaltenixItem is null stands for external instances with no
 * planned occurrence, and several properties include or exclude those groups on purpose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Integration.Concepts.Model;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// TExternalArticle and TExternalRoom are used here only to name the room container type; this
    /// class reads none of their members.
    /// </summary>
    public class MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> : IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        /// If the caller passes a list, the `as` cast stores that same list, so later changes the
        /// caller makes to it show up in every property. Any other sequence is materialised once
        /// with ToList, so a lazy query is not re-run on each read. A null argument falls through
        /// to ToList and throws ArgumentNullException.
        /// </summary>
        private readonly IList<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> matchedRooms;

        public MatchedInstancesContainer(IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> matchedInstancesInRooms)
        {
            matchedRooms = matchedInstancesInRooms as IList<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> ?? matchedInstancesInRooms.ToList();
        }

        public IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> MatchedRooms
        {
            get => matchedRooms;
        }

        /// <summary>
        /// Flattens every matched group from every article in every room, including groups whose
        /// GaltenixItem is null.
        /// </summary>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> MatchedGroupsOfInstances
        {
            get =>
                MatchedRooms
                .SelectMany(
                    roomContent => roomContent.MatchedArticlesContent.SelectMany(
                        articleContent => articleContent.MatchedGroupsOfInstances
                        )
                    );
        }

        /// <summary>
        /// Per article, occurrences from matched groups come first, with null GaltenixItem values
        /// passed through IgnoreNulls. The article's unmatched occurrences follow. Example: groups
        /// holding X and null, plus unmatched Y, yield X then Y.
        /// </summary>
        public IEnumerable<IAmPlannedOccurrence> MatchedOccurrences
        {
            get =>
                MatchedRooms
                .SelectMany(
                    roomContent => roomContent.MatchedArticlesContent.SelectMany(
                        articleContent => articleContent.MatchedGroupsOfInstances.Select(occurrenceContent => occurrenceContent.GaltenixItem).IgnoreNulls().Concat(articleContent.UnmatchedOccurrences)
                        )
                    );
        }

        /// <summary>
        /// Includes instances from groups whose GaltenixItem is null. Each group of external items
        /// is itself enumerated to yield its instances.
        /// </summary>
        public IEnumerable<TExternalInstance> MatchedInstances
        {
            get => MatchedRooms.SelectMany(
                roomContent => roomContent.MatchedArticlesContent.SelectMany(
                    articleContent => articleContent.MatchedGroupsOfInstances.SelectMany(
                        (matchedOccurrence) => matchedOccurrence.GroupsOfExternalItems.SelectMany(
                            groupOfInstances => groupOfInstances
                            )
                        )
                    )
            );
        }

        public IEnumerable<IAmPlannedOccurrence> NotMatchedOccurrences
        {
            get => MatchedRooms.SelectMany(
                roomContent => roomContent.MatchedArticlesContent.SelectMany(
                    articleContent => articleContent.UnmatchedOccurrences
                    )
            );
        }

        /// <summary>
        /// Unlike NotLinkedOccurrences and MatchedNotLinkedInstancesCount, this does not filter out
        /// groups with a null GaltenixItem.
        /// </summary>
        public IEnumerable<TExternalInstance> NotLinkedInstances
        {
            get => MatchedRooms.SelectMany(
                roomContent => roomContent.MatchedArticlesContent.SelectMany(
                    articleContent => articleContent.MatchedGroupsOfInstances.SelectMany(
                        (matchedOccurrence) => matchedOccurrence.GroupsOfExternalItems.SelectMany(
                            groupOfInstances => groupOfInstances.NotLinkedInstances
                            )
                        )
                    )
            );
        }

        /// <summary>
        /// An occurrence is listed once if any of its groups has at least one unlinked instance.
        /// Groups without a planned occurrence are left out.
        /// </summary>
        public IEnumerable<IAmPlannedOccurrence> NotLinkedOccurrences
        {
            get =>
                MatchedRooms
                .SelectMany(
                    roomContent => roomContent.MatchedArticlesContent.SelectMany(
                        articleContent => articleContent.MatchedGroupsOfInstances.Where(
                            matchedOccurrence => matchedOccurrence.GaltenixItem != null && matchedOccurrence.GroupsOfExternalItems.Any(
                                groupOfInstances => groupOfInstances.NotLinkedInstances.Any()
                                )
                            ).Select(
                                matchedOccurrence => matchedOccurrence.GaltenixItem
                                )
                        )
                );
        }

        /// <summary>
        /// Calls Count() on each article's UnmatchedInstances, so a lazy sequence there is
        /// enumerated in full on every read.
        /// </summary>
        public int UnmatchedInstancesCount
        {
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent => articleContent.UnmatchedInstances.Count()
                        )
                );
        }

        /// <summary>
        /// Only groups with a planned occurrence take part. For each group of external items, it
        /// counts the instances that GetLinkedTo returns for that group's own occurrence.
        /// </summary>
        public int LinkedInstancesCount
        {
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent =>
                        articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null).Sum(
                            matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Sum(groupOfInstances => groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Count())
                            )
                        )
                );
        }

        /// <summary>
        /// Counts groups, not instances. An occurrence with three linked instances adds 1, and an
        /// occurrence with none adds 0.
        /// </summary>
        public int LinkedOccurrencesCount
        {
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent =>
                        articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null).Count(
                            matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Any(groupOfInstances => groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Any())
                            )
                        )
                );
        }

        /// <summary>
        /// Same sum as the NotLinkedInstances list, but groups with a null GaltenixItem are
        /// skipped, so the two can differ.
        /// </summary>
        public int MatchedNotLinkedInstancesCount
        {
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent =>
                        articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null).Sum(
                            matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Sum(groupOfInstances => groupOfInstances.NotLinkedInstances.Count())
                            )
                        )
                );
        }

        /// <summary>
        /// Count counterpart of NotLinkedOccurrences, using the same null filter and the same
        /// any-unlinked test.
        /// </summary>
        public int MatchedNotLinkedOccurrencesCount
        {
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent =>
                        articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null).Count(
                            matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Any(groupOfInstances => groupOfInstances.NotLinkedInstances.Any())
                            )
                        )
                );
        }

        /// <summary>
        /// Two separate sums over all rooms are added together. The first adds Quantity, not an
        /// enumerated count, for each group of external items under a group with no planned
        /// occurrence. The second adds the articles' unmatched instances. Example: Quantities 2 and
        /// 3 plus one unmatched instance give 6.
        /// </summary>
        public int OnlyExternalInstancesCount
        {
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent => articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence => matchedOccurrence.GaltenixItem == null).Sum(
                            matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.Sum(groupOfInstances => groupOfInstances.Quantity)
                            )
                        )
                )
                + MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent => articleContent.UnmatchedInstances.Count()
                    )
                )
            ;
        }

        /// <summary>
        /// Always equals the number of items NotMatchedOccurrences yields.
        /// </summary>
        public int OnlyOccurrencesCount
        {
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent => articleContent.UnmatchedOccurrences.Count()
                    )
                );
        }

        /// <summary>
        /// Sums each matched group's surplus of instances over what was planned, across all rooms
        /// and articles; a group short of instances adds nothing.
        /// </summary>
        public int ExcessiveInstancesCount
        {
            // Example: three groups with InstancesSurplus of 2, -1 and 0 give 2 + 0 + 0 = 2.
            // Groups with a null GaltenixItem are not filtered out, so their surplus counts too.
            get =>
                MatchedRooms.Sum(
                    roomContent => roomContent.MatchedArticlesContent.Sum(
                        articleContent => articleContent.MatchedGroupsOfInstances.Sum(
                            occurrenceContent => Math.Max(0, occurrenceContent.InstancesSurplus)
                            )
                        )
                );
        }

        /// <summary>
        /// Rooms are enumerated in stored order through the enumerator of the underlying list.
        /// </summary>
        public IEnumerator<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> GetEnumerator()
        {
            return MatchedRooms.GetEnumerator();
        }

        /// <summary>
        /// The non-generic interface delegates to the generic enumerator, so both yield the same
        /// rooms.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
