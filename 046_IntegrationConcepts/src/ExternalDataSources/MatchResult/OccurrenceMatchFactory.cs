/*
 * Compares planned occurrences with occurrences read from an external source and turns each
 * pairing into an OccurrenceMatchResult. One overload works per article. It walks the rooms that
 * were already matched (linked, planned-only, external-only), then checks that this room match
 * covers every room used by either side. Finally it gathers occurrences that have no room into one
 * extra result. The other overload works per room pair and walks matched articles instead. Both
 * create a fresh result list per call and pass it down to the private Add helpers, each of which
 * appends one result whose OccurrenceMatchResultType records the case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;
 

namespace Integration.Concepts.ExternalDataSources.MatchResult
{
    /// <summary>
    /// Holds no state: every method works only on its arguments and a list created for that call.
    /// </summary>
    internal sealed class OccurrenceMatchFactory : IOccurrenceMatchFactory
    {
        /// <summary>
        /// Matches occurrences room by room for one article. The planned side counts through
        /// Occurrence quantities, and the external side counts individual instances. Throws
        /// InvalidOperationException when the room match leaves out a room that appears in the
        /// data.
        /// </summary>
        public IEnumerable<IOccurrenceMatchResult> CreateOccurrenceMatches(Article plannedArticle,
            IExternalArticle externalArticle,
            SyncMatchResult<IExternalRoom, Room> roomMatchResult,
            IEnumerable<Occurrence> plannedOccurrences,
            IEnumerable<IInstanceGroupedForType> externalOccurrenceGroupedByType)
        {
            var result = new List<IOccurrenceMatchResult>();
            var allGaltenixOccurrences = plannedOccurrences.AsList();
            var allExternalInstanceGroups = externalOccurrenceGroupedByType.AsList();

            // consider ONLY what is in a room
            var allGaltenixRoomOccurrences = allGaltenixOccurrences.Where(o => o.Room != null).AsList();
            var allExternalRoomInstanceGroups = allExternalInstanceGroups.Where(o => o.ContainedIn != null).AsList();

            // Each linked room pair yields one result. The room's planned occurrences may be
            // empty, and AddMatchResultForLinked then records an OnlyModelInstances result.
            foreach (var linkedRoom in roomMatchResult.Linked)
            {
                // from here on only consider the occurrences inside this room
                var galtenixOccurrencesInRoom = allGaltenixRoomOccurrences.Where(o => o.Room.Equals(linkedRoom.GaltenixItem)).ToList();

                // instances inside this room can belong to different articles since there is no distinction possible between rooms on the same level with same name
                var externalInstancesOfCurrentArticleInThisRoom = allExternalRoomInstanceGroups.First(g => g.ContainedIn.Equals(linkedRoom.ExternalElement)).Instances;

                // First throws InvalidOperationException when no external group sits in the linked
                // room, so every linked room must hold at least one group. Only the first matching
                // group's instances are used, even if several groups share that container.
                AddMatchResultForLinked(
                    plannedArticle,
                    externalArticle,
                    allExternalRoomInstanceGroups,
                    linkedRoom,
                    galtenixOccurrencesInRoom,
                    externalInstancesOfCurrentArticleInThisRoom,
                    result);
            }

            // Planned-only rooms with no occurrences for this article are skipped rather than
            // reported.
            foreach (var plannedRoom in roomMatchResult.OnlyGaltenix)
            {
                // from here on only consider the occurrences inside this room
                var galtenixOccurrencesInRoom = allGaltenixRoomOccurrences.Where(o => o.Room.Equals(plannedRoom)).AsList();

                if (galtenixOccurrencesInRoom.Any())
                {
                    // There is no external room here, so the external room is null and the
                    // external instance list is empty.
                    AddMatchResultForOnlyInGaltenix(
                        plannedRoom,
                        plannedArticle,
                        galtenixOccurrencesInRoom,
                        null,
                        externalArticle,
                        new List<IExternalOccurrence>(),
                        result);
                }
            }

            // Unlike planned-only rooms, external-only rooms must contain at least one group. All
            // of a room's groups are flattened into a single result.
            foreach (var externalItem in roomMatchResult.OnlyExternalApplication)
            {
                // from here on only consider the external occ. gr. in this room
                var externalOccurrenceGroupsInRoom = allExternalRoomInstanceGroups.Where(o => o.ContainedIn == externalItem).AsList();

                if (!externalOccurrenceGroupsInRoom.Any())
                {
                    throw new InvalidOperationException();
                }
                
                AddMatchResultForOnlyInModelWithoutMatchingRoom(
                        null,
                        plannedArticle,
                        new List<Occurrence>(),
                        externalItem,
                        externalArticle,
                        externalOccurrenceGroupsInRoom.SelectMany(o => o.Instances),
                        result);
            }

            // Every room that holds a planned occurrence must be a linked room or listed in
            // AllOnlyGaltenix. For example, occurrences in rooms A and B, with only A linked and B
            // unlisted, throw.
            var plannedOccurrenceRooms = allGaltenixRoomOccurrences.Select(o => o.Room).Distinct();
            // Uses AllOnlyGaltenix, whereas the loop above reads OnlyGaltenix.
            var matchedGaltenixRooms = roomMatchResult.Linked.Select(l => l.GaltenixItem).Union(roomMatchResult.AllOnlyGaltenix).Distinct();

            if (plannedOccurrenceRooms.Except(matchedGaltenixRooms).Any())
            {
                throw new InvalidOperationException();
            }

            // The same check for the external side: every container of an external group must be a
            // linked external room or listed in AllOnlyExternalApplication.
            var externalGroupContainers = allExternalRoomInstanceGroups.Select(o => o.ContainedIn).Distinct();
            var matchedExternalContainers = roomMatchResult.Linked.Select(l => l.ExternalElement).Union(roomMatchResult.AllOnlyExternalApplication).Distinct();

            if (externalGroupContainers.Except(matchedExternalContainers).Any())
            {
                throw new InvalidOperationException();
            }
            
            // handle occurrences without room assigned
            var galtenixOccurrencesWithoutRoom = allGaltenixOccurrences.Where(o => o.Room == null).AsList();
            var externalOccurrenceGroupsWithoutRoom = allExternalInstanceGroups.Where(o => o.ContainedIn == null).AsList();
            // Room-less items from both sides go into one NonRoomOccurrence result without
            // comparing counts. Nothing is added when both sides are empty.
            if (galtenixOccurrencesWithoutRoom.Any() || externalOccurrenceGroupsWithoutRoom.Any())
            {
                AddMatchResultForNonRoomOccurrences(
                    plannedArticle,
                    result,
                    galtenixOccurrencesWithoutRoom,
                    externalOccurrenceGroupsWithoutRoom);
            }
            
            return result;
        }

        /// <summary>
        /// Matches occurrences article by article inside one fixed room pair. Occurrences and
        /// groups without a room are filtered out and dropped. This overload makes no room-coverage
        /// check and builds no non-room result.
        /// </summary>
        public IEnumerable<IOccurrenceMatchResult> CreateOccurrenceMatches(
            Room plannedRoom,
            IExternalRoom externalRoom,
            SyncMatchResult<IExternalArticle, Article> articleMatchResult,
            IEnumerable<Occurrence> plannedOccurrences,
            IEnumerable<IInstanceGroupedForType> externalOccurrenceGroupedByType)
        {
            var result = new List<IOccurrenceMatchResult>();

            var allPlannedOccurrencesInRoom = plannedOccurrences.AsList();
            var allExternalInstanceGroups = externalOccurrenceGroupedByType.AsList();
            var allGaltenixRoomOccurrences = allPlannedOccurrencesInRoom.Where(o => o.Room != null).AsList();
            var allExternalRoomInstanceGroups = allExternalInstanceGroups.Where(o => o.ContainedIn != null).AsList();

            foreach (var linkedArticle in articleMatchResult.Linked)
            {
                var galtenixOccurrencesInLinkedArticle = allGaltenixRoomOccurrences.Where(o => o.Article.Equals(linkedArticle.GaltenixItem)).ToList();

                // The external group is chosen by the first entry of ExternalElements. First
                // throws InvalidOperationException when that list is empty or no group carries
                // that article.
                var externalInstancesInLinkedArticle = allExternalRoomInstanceGroups.First(g => g.Article.Equals(linkedArticle.ExternalElements.First())).Instances;

                // Wraps the fixed room pair as a linked item so AddMatchResultForLinked can be
                // reused. Every result from this loop therefore carries the same two rooms.
                var linkedRoomInArticleContainer = new LinkedItemBase<IExternalRoom, Room> { GaltenixItem = plannedRoom, ExternalElement = externalRoom };

                AddMatchResultForLinked(
                    linkedArticle.GaltenixItem,
                    linkedArticle.ExternalElement,
                    allExternalRoomInstanceGroups,
                    linkedRoomInArticleContainer,
                    galtenixOccurrencesInLinkedArticle,
                    externalInstancesInLinkedArticle,
                    result);
            }

            // Articles without planned occurrences in this room are skipped.
            foreach (var plannedArticle in articleMatchResult.AllOnlyGaltenix)
            {
                var galtenixOccurrencesInArticle = allGaltenixRoomOccurrences.Where(o => o.Article.Equals(plannedArticle)).AsList();

                if (galtenixOccurrencesInArticle.Any())
                {
                    // Both rooms are known here, but there is no external article, so it is passed
                    // as null.
                    AddMatchResultForOnlyInGaltenix(
                        plannedRoom,
                        plannedArticle,
                        galtenixOccurrencesInArticle,
                        externalRoom,
                        null,
                        new List<IExternalOccurrence>(),
                        result);
                }
            }

            foreach (var externalArticle in articleMatchResult.AllOnlyExternalApplication)
            {
                // External articles with no group in this room are skipped, whereas an
                // external-only room with no group throws in the per-article overload.
                var externalOccurrenceGroupInArticle = allExternalRoomInstanceGroups.Where(o => o.Article == externalArticle).AsList();

                if (externalOccurrenceGroupInArticle.Any())
                {
                    // Both rooms are set, and only the planned article is null.
                    AddMatchResultForOnlyInModelWithoutMatchingArticle(
                        plannedRoom,
                        null,
                        new List<Occurrence>(),
                        externalRoom,
                        externalArticle,
                        externalOccurrenceGroupInArticle.SelectMany(o => o.Instances),
                        result);
                }
            }

            return result;
        }

        /// <summary>
        /// Sorts one linked room into a result type by comparing the sum of planned quantities with
        /// the count of external instances. Example: quantities 2 and 3 against 5 instances give
        /// LinkedRoomAndQuantityMatch, and against 4 instances give LinkedRoomAndQuantityMismatch.
        /// </summary>
        private static void AddMatchResultForLinked(Article galtenixArticle, IExternalArticle externalArticle,
            IEnumerable<IInstanceGroupedForType> externalOccurrencesWithRoom,
            ILinkedItem<IExternalRoom, Room> linkedRoom,
            List<Occurrence> plannedOccurrencesInLinkedRoom,
            IEnumerable<IExternalOccurrence> externalInstancesInLinkedRoom,
            ICollection<IOccurrenceMatchResult> result)
        {
            externalOccurrencesWithRoom.ThrowIfNull(nameof(externalOccurrencesWithRoom));
            var externalInstancesInThisRoom = externalInstancesInLinkedRoom.AsList();

            // Equality is tested first, so when both sides are empty (0 equals 0) the room is
            // recorded as a quantity match. The later branches are reached only when the counts
            // differ.
            if (plannedOccurrencesInLinkedRoom.Sum(o => o.Quantity) == externalInstancesInThisRoom.Count())
            {
                result.Add(new OccurrenceMatchResult
                {
                    ExternalArticle = externalArticle,
                    ExternalInstances = externalInstancesInThisRoom,
                    ExternalRoom = linkedRoom.ExternalElement,
                    PlannedArticle = galtenixArticle,
                    PlannedRoom = linkedRoom.GaltenixItem,
                    Occurrences = plannedOccurrencesInLinkedRoom,
                    OccurrenceMatchResultType = OccurrenceMatchResultType.LinkedRoomAndQuantityMatch,
                });
            }
            else if (plannedOccurrencesInLinkedRoom.Any() && externalInstancesInThisRoom.Any())
            {
                result.Add(new OccurrenceMatchResult
                {
                    ExternalArticle = externalArticle,
                    ExternalInstances = externalInstancesInThisRoom,
                    PlannedArticle = galtenixArticle,
                    ExternalRoom = linkedRoom.ExternalElement,
                    PlannedRoom = linkedRoom.GaltenixItem,
                    Occurrences = plannedOccurrencesInLinkedRoom,
                    OccurrenceMatchResultType = OccurrenceMatchResultType.LinkedRoomAndQuantityMismatch
                });
            }
            else if (externalInstancesInThisRoom.Any() && !plannedOccurrencesInLinkedRoom.Any())
            {
                // Occurrences is left unset, so the constructor's empty list applies and
                // CountInGaltenix reads 0.
                result.Add(new OccurrenceMatchResult
                {
                    ExternalArticle = externalArticle,
                    ExternalInstances = externalInstancesInThisRoom,
                    PlannedArticle = galtenixArticle,
                    ExternalRoom = linkedRoom.ExternalElement,
                    PlannedRoom = linkedRoom.GaltenixItem,
                    OccurrenceMatchResultType = OccurrenceMatchResultType.OnlyModelInstances
                });
            }
            else if (plannedOccurrencesInLinkedRoom.Any() && !externalInstancesInThisRoom.Any())
            {
                // ExternalInstances keeps the constructor's empty list, so CountInExternalSource
                // reads 0.
                result.Add(new OccurrenceMatchResult
                {
                    ExternalArticle = externalArticle,
                    PlannedArticle = galtenixArticle,
                    PlannedRoom = linkedRoom.GaltenixItem,
                    ExternalRoom = linkedRoom.ExternalElement,
                    Occurrences = plannedOccurrencesInLinkedRoom,
                    OccurrenceMatchResultType = OccurrenceMatchResultType.OnlyGaltenixOccurrences
                });
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Records the planned-only case. Callers pass null for whichever external room or article
        /// is missing.
        /// </summary>
        private static void AddMatchResultForOnlyInGaltenix(Room plannedRoom,
            Article plannedArticle,
            IEnumerable<Occurrence> plannedOccurrences,
            IExternalRoom externalRoom,
            IExternalArticle externalArticle,
            IEnumerable<IExternalOccurrence> externalOccurrences,
            ICollection<IOccurrenceMatchResult> result)
        {
            result.Add(new OccurrenceMatchResult
            {
                PlannedRoom = plannedRoom,
                PlannedArticle = plannedArticle,
                Occurrences = plannedOccurrences,
                ExternalRoom = externalRoom,
                ExternalArticle = externalArticle,
                ExternalInstances = externalOccurrences,
                OccurrenceMatchResultType = OccurrenceMatchResultType.OnlyGaltenixOccurrences
            });
        }

        /// <summary>
        /// Used when an external room has no planned counterpart. The planned room and planned
        /// article are null, and the occurrence list is empty.
        /// </summary>
        private static void AddMatchResultForOnlyInModelWithoutMatchingRoom(Room plannedRoom,
            Article plannedArticle,
            IEnumerable<Occurrence> plannedOccurrences,
            IExternalRoom externalRoom,
            IExternalArticle externalArticle,
            IEnumerable<IExternalOccurrence> externalOccurrences,
            ICollection<IOccurrenceMatchResult> result)
        {
            result.Add(new OccurrenceMatchResult
            {
                PlannedRoom = plannedRoom,
                PlannedArticle = plannedArticle,
                Occurrences = plannedOccurrences,
                ExternalRoom = externalRoom,
                ExternalArticle = externalArticle,
                ExternalInstances = externalOccurrences,
                OccurrenceMatchResultType = OccurrenceMatchResultType.OnlyModelInstancesWithoutMatchingRoom
            });
        }

        /// <summary>
        /// Used when an external article has no planned counterpart inside a matched room pair.
        /// </summary>
        private static void AddMatchResultForOnlyInModelWithoutMatchingArticle(Room plannedRoom,
            Article plannedArticle,
            IEnumerable<Occurrence> plannedOccurrences,
            IExternalRoom externalRoom,
            IExternalArticle externalArticle,
            IEnumerable<IExternalOccurrence> externalOccurrences,
            ICollection<IOccurrenceMatchResult> result)
        {
            result.Add(new OccurrenceMatchResult
            { 
                PlannedRoom = plannedRoom, 
                PlannedArticle = plannedArticle, 
                Occurrences = plannedOccurrences,
                ExternalRoom = externalRoom,
                ExternalArticle = externalArticle,
                ExternalInstances = externalOccurrences,
                OccurrenceMatchResultType = OccurrenceMatchResultType.OnlyModelInstancesWithoutMatchingArticle
            });
        }

        /// <summary>
        /// Room fields and the external article stay null. The groups are flattened, so
        /// CountInExternalSource counts instances across all room-less groups.
        /// </summary>
        private static void AddMatchResultForNonRoomOccurrences(Article plannedArticle,
            ICollection<IOccurrenceMatchResult> result,
            IEnumerable<Occurrence> galtenixOccurrencesWithoutRoom,
            IEnumerable<IInstanceGroupedForType> externalOccurrencesWithoutRoom)
        {
            result.Add(new OccurrenceMatchResult
            {
                Occurrences = galtenixOccurrencesWithoutRoom,
                PlannedArticle = plannedArticle,
                ExternalInstances = externalOccurrencesWithoutRoom.SelectMany(o => o.Instances),
                OccurrenceMatchResultType = OccurrenceMatchResultType.NonRoomOccurrence
            });
        }
    }
}
