/*
 * Splits candidate occurrences into room groups: each occurrence gets a key for the room or space
 * it belongs to, occurrences with equal keys are grouped, and IRoomGroupFactory turns each group
 * into the matching RoomGroup subclass. The private key classes compare by the container's Id and
 * never match across key kinds. RoomGroupExtensions supplies the set predicates and lookups used
 * by RoomGroup, its subclasses and RoomGroupFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Components.Grouping;
using Integration.Components.Updating.Occurrences;

namespace Integration.Components.Grouping
{
    public class RoomGrouper : Grouper
    {
        private readonly IRoomGroupFactory factory;

        public RoomGrouper(IGrouper innerGrouper, IRoomGroupFactory factory) : base(GroupBy.Room, innerGrouper)
        {
            this.factory = factory;
        }

        protected override IEnumerable<LinkedInstancesGroup> PerformGrouping(
            IEnumerable<LinkedInstanceOccurrence> candidates)
        {
            // Deferred: keys are computed and groups built, along with any exception from a key
            // constructor or the factory, only when the result is enumerated, and again on every
            // enumeration. GroupBy keeps groups in order of each key's first appearance and
            // compares keys through IEquatable<BaseKey>.Equals and GetHashCode.
            return candidates.Select(c => new {Item = c, GroupingKey = GetKey(c)})
                .GroupBy(rel => rel.GroupingKey)
                .Select(g => factory.BuildFrom(g.Select(x => x.Item)));
        }

        /// <summary>
        /// Picks the container in priority order: the occurrence's own modelled room, its own
        /// modelled space, the modelled room and then modelled space linked from its planned room,
        /// and last the planned room itself. Example: A is in modelled room R1, B has no modelled
        /// room or space but its planned room links to R1, so both get ModelledRoomKey(R1) and one
        /// group. If the last branch is reached with a null Planned.Room.Planned, PlannedRoomKey
        /// throws ArgumentNullException.
        /// </summary>
        private BaseKey GetKey(LinkedInstanceOccurrence relationship)
        {
            if (relationship.Modelled.Room.IsModelled())
            {
                return new ModelledRoomKey(relationship.Modelled.Room.Modelled);
            }
            if (relationship.Modelled.Space.IsModelled())
            {
                return new ModelledSpaceKey(relationship.Modelled.Space.Modelled);
            }
            if (!relationship.Planned.Room.ModelledRoom.IsEmpty())
            {
                return new ModelledRoomKey(relationship.Planned.Room.ModelledRoom);
            }
            if (!relationship.Planned.Room.ModelledSpace.IsEmpty())
            {
                return new ModelledSpaceKey(relationship.Planned.Room.ModelledSpace);
            }
            return new PlannedRoomKey(relationship.Planned.Room.Planned);
        }

        /// <summary>
        /// Lets GroupBy mix the three key kinds; each subclass's Equals(BaseKey) is false for any
        /// other kind, so rooms, spaces and planned rooms never share a group.
        /// </summary>
        private abstract class BaseKey : IEquatable<BaseKey>
        {
            public abstract bool Equals(BaseKey other);
        }

        private class ModelledSpaceKey : BaseKey
        {
            private readonly IModelledSpace container;

            public ModelledSpaceKey(IModelledSpace container)
            {
                if (container == null)
                {
                    throw new ArgumentNullException("container");
                }

                this.container = container;
            }

            public override bool Equals(BaseKey other)
            {
                // The type test turns null and other kinds into false, so the typed Equals below,
                // which throws on null, only sees a real key.
                return other is ModelledSpaceKey && Equals((ModelledSpaceKey) other);
            }

            public bool Equals(ModelledSpaceKey other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException("other");
                }

                // Equality rests on the containers' Ids, not on the container objects, and
                // GetHashCode hashes the same Id.
                return ReferenceEquals(this, other) || EqualityComparer<Concepts.ModelledSpaceId>.Default.Equals(container.Id, other.container.Id);
            }

            public override bool Equals(object other)
            {
                return other is BaseKey && Equals((BaseKey) other);
            }

            public override int GetHashCode()
            {
                if (container == null)
                    return 0;
                return container.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Same pattern as ModelledSpaceKey, compared by ModelledRoomId; GetKey uses it for a room
        /// modelled directly and for one reached through the planned room.
        /// </summary>
        private class ModelledRoomKey : BaseKey
        {
            private readonly IModelledRoom container;

            public ModelledRoomKey(IModelledRoom container)
            {
                if (container == null)
                {
                    throw new ArgumentNullException("container");
                }

                this.container = container;
            }

            public override bool Equals(BaseKey other)
            {
                return other is ModelledRoomKey && Equals((ModelledRoomKey) other);
            }

            public bool Equals(ModelledRoomKey other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException("other");
                }

                return ReferenceEquals(this, other) || EqualityComparer<Concepts.ModelledRoomId>.Default.Equals(container.Id, other.container.Id);
            }

            public override bool Equals(object other)
            {
                return other is BaseKey && Equals((BaseKey) other);
            }

            public override int GetHashCode()
            {
                if (container == null)
                    return 0;
                return container.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Fallback key, compared by PlannedRoomId, for occurrences with no modelled room or space
        /// on either side.
        /// </summary>
        private class PlannedRoomKey : BaseKey
        {
            private readonly IPlannedRoom container;

            public PlannedRoomKey(IPlannedRoom container)
            {
                if (container == null)
                {
                    throw new ArgumentNullException("container");
                }

                this.container = container;
            }

            public override bool Equals(BaseKey other)
            {
                return other is PlannedRoomKey && Equals((PlannedRoomKey) other);
            }

            public bool Equals(PlannedRoomKey other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException("other");
                }

                return ReferenceEquals(this, other) || EqualityComparer<Concepts.PlannedRoomId>.Default.Equals(container.Id, other.container.Id);
            }

            public override bool Equals(object obj)
            {
                return obj is BaseKey && Equals((BaseKey) obj);
            }

            public override int GetHashCode()
            {
                if (container == null)
                    return 0;
                return container.Id.GetHashCode();
            }
        }
    }

    /// <summary>
    /// Room predicates built from two questions: is a modelled room or space found, and is a
    /// non-empty planned room found. Each call re-enumerates the set, which is why RoomGroupFactory
    /// passes an array.
    /// </summary>
    internal static class RoomGroupExtensions
    {
        public static bool IsPlannedRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return IsLinkedRoom(links) || IsPlannedOnlyRoom(links);
        }

        public static bool IsModelledRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return IsLinkedRoom(links) || IsModelledOnlyRoom(links);
        }

        public static bool IsPlannedOnlyRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.IsNotInModelledRoom() && !links.IsNotInPlannedRoom();
        }

        /// <summary>
        /// True when the set is neither planned-only nor modelled-only, which covers having both
        /// rooms and having neither; RoomGroupFactory tells these apart by testing IsNotInRoom
        /// first.
        /// </summary>
        public static bool IsLinkedRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return !links.IsPlannedOnlyRoom() && !links.IsModelledOnlyRoom();
        }

        public static bool IsNotInModelledRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.GetModelledRoom().IsEmpty() && links.GetModelledSpace().IsEmpty();
        }

        public static bool IsNotInPlannedRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // All is true on an empty list, so no planned rooms, or only empty ones, counts as not
            // in a planned room.
            return links.GetPlannedRooms().All(p => p.IsEmpty());
        }

        public static bool IsModelledOnlyRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return !links.IsNotInModelledRoom() && links.IsNotInPlannedRoom();
        }

        public static bool IsNotInRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.IsNotInPlannedRoom() && links.IsNotInModelledRoom();
        }

        public static bool IsRoomMismatch(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // One mismatched instance marks the whole set; an empty set has no mismatch.
            return links.Any(i => i.RoomStatus == Concepts.RelationshipStatus.LinkedWithMismatch);
        }

        public static IModelledRoom GetModelledRoom(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // Scans occurrences in order for a non-empty room on the modelled side, then for one
            // linked from a planned room, and returns a new ModelledRoomInfo rather than null when
            // neither exists; GetModelledSpace follows the same order.
            return links.Select(g => g.Modelled.Room.Modelled).FirstOrDefault(ma => !ma.IsEmpty()) ??
                   links.Select(g => g.Planned.Room.ModelledRoom).FirstOrDefault(ma => !ma.IsEmpty()) ??
                   new ModelledRoomInfo();
        }

        public static IModelledSpace GetModelledSpace(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.Select(g => g.Modelled.Space.Modelled).FirstOrDefault(ma => !ma.IsEmpty()) ??
                   links.Select(g => g.Planned.Room.ModelledSpace).FirstOrDefault(ma => !ma.IsEmpty()) ??
                   new ModelledSpaceInfo();
        }

        public static IEnumerable<IPlannedRoom> GetPlannedRooms(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // Gathers planned rooms from both the planned side and the modelled space's planned
            // link, removing duplicates and nulls and materializing the list; empty rooms stay, so
            // callers filter with IsEmpty.
            return links.Select(g => g.Planned.Room.Planned).Union(links.Select(g => g.Modelled.Space.Planned)).Distinct()
                .IgnoreNulls().ToList();
        }
    }
}
