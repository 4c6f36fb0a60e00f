/*
 * Declares the data types for importing model content into planned database records. Command types
 * (ICommand) carry planned occurrence, system, room and article ids. Event types (ICommandEvent)
 * record what a command produced. Request types (CommandRequest, or CommandRequestComposite)
 * mostly carry string model ids, with the planned-side id wrapped in Maybe so that it can be
 * absent. The remaining types describe planned and modelled rooms, spaces, occurrences and
 * instances, where an Either pairs a linked object with a sentinel class that marks the missing
 * link.
 */
using Domain;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Concepts;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Import
{
    /// <summary>
    /// Unlike the other occurrence commands this holds no PlannedOccurrenceId; that id type appears
    /// on OccurrenceCreated instead.
    /// </summary>
    public class CreateOccurrence : ICommand
    {
        public int ArticleId { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// Has no properties, so the command carries no data of its own.
    /// </summary>
    public class CreateSystem : ICommand
    {
    }

    public class DeleteOccurrence : ICommand
    {
        public PlannedOccurrenceId PlannedId { get; set; }
        public string PlannedOccurrenceDescription { get; set; }
    }

    /// <summary>
    /// Pairs one occurrence with one system; DetachComponentFromSystemRequest holds the same two
    /// ids in the opposite order.
    /// </summary>
    public class DetachComponentFromSystem : ICommand
    {
        public PlannedSystemId SystemId { get; set; }
        public PlannedOccurrenceId OccurrenceId { get; set; }
    }

    public class ImportOccurrenceGuids : ICommand
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public IEnumerable<string> InstanceIds { get; set; }
    }

    /// <summary>
    /// Same ids as ImportOccurrenceGuids, plus the IsNew flag.
    /// </summary>
    public class LinkOccurrence : ICommand
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public IEnumerable<string> InstanceIds { get; set; }

        public bool IsNew { get; set; }
    }

    public class LinkSystem : ICommand
    {
        /// <summary>
        /// Plain int for the database side and string for the model side, unlike the
        /// PlannedSystemId used by the other system commands.
        /// </summary>
        public int SystemInDbId { get; set; }
        public string SystemInModelId { get; set; }

        public bool IsNew { get; set; }
    }

    public class SetComponentMembership : ICommand
    {
        /// <summary>
        /// The list is created here and the property is getter-only, so callers add entries to this
        /// one instance and never meet a null list.
        /// </summary>
        public SetComponentMembership()
        {
            SystemsNoLongerAMemberOf = new List<PlannedSystemId>();
        }

        public List<PlannedSystemId> SystemsNoLongerAMemberOf { get; }
        public PlannedSystemId SystemId { get; set; }
        public PlannedOccurrenceId OccurrenceId { get; set; }
    }

    public class SetOccurrenceRoomMembership : ICommand
    {
        public PlannedRoomId RoomId { get; set; }
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public int EquipmentListTypeId { get; set; }
    }

    public class SetSystemClassification : ICommand
    {
        public int SystemId { get; set; }
        public ClassificationEntry Classification { get; set; }
    }

    public class SetSystemComponent : ICommand
    {
        public int SystemId { get; set; }
        public int SystemComponentOccurrenceId { get; set; }
    }

    public class SwapArticleFromThisOccurrenceCommand : ICommand
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public PlannedArticleId NewArticleId { get; set; }
    }

    /// <summary>
    /// The events use plain int ids, while SwapArticleFromThisOccurrenceCommand uses
    /// PlannedOccurrenceId and PlannedArticleId.
    /// </summary>
    public class ArticleSwappedFromThisOccurrence : ICommandEvent
    {
        public int OccurrenceId { get; set; }
        public int NewArticleId { get; set; }
    }

    public class ArticleSwappedToThisOccurrence : ICommandEvent
    {
        public int OccurrenceId { get; set; }
        public int NewArticleId { get; set; }
    }

    public class OccurrenceCreated : ICommandEvent
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }
    }

    public class OccurrenceDeleted : ICommandEvent
    {
        public PlannedOccurrenceId PlannedId { get; set; }
    }

    public class OccurrenceGuidsImported : ICommandEvent
    {
        public int OccurrenceId { get; set; }
    }

    public class OccurrenceSynchronized : ICommandEvent
    {
        public int OccurrenceId { get; set; }
    }

    public class SystemCreated : ICommandEvent
    {
        public PlannedSystemId SystemId { get; set; }
    }

    public class SystemSynchronized : ICommandEvent
    {
        public int SystemId { get; set; }
    }



    // request
    public class CreateOccurrenceForComponent : CommandRequest
    {
        /// <summary>
        /// Takes a sequence of component ids for one article and quantity, where CreateOccurrence
        /// carries no component ids.
        /// </summary>
        public IEnumerable<string> ComponentIds { get; set; }
        public int ArticleId { get; set; }
        public int Quantity { get; set; }
    }

    public class CreateSystemForModelledSystem : CommandRequest
    {
        public string ModelledSystemId { get; set; }
    }

    public class DeleteOccurrenceRequest : CommandRequest
    {
        public PlannedOccurrenceId PlannedId { get; set; }
        public string PlannedOccurrenceDescription { get; set; }
    }

    public class DetachComponentFromSystemRequest : CommandRequest
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public PlannedSystemId SystemId { get; set; }
    }

    /// <summary>
    /// Derives from CommandRequestComposite rather than CommandRequest, like ImportSystemCommand.
    /// </summary>
    public class ImportComponentCommand : CommandRequestComposite
    {
        public IEnumerable<string> InstanceUniqueIds { get; set; }
    }

    public class ImportOccurrenceGuidsAsInModel : CommandRequest
    {
        /// <summary>
        /// Maybe lets the request exist before a planned occurrence is known, while
        /// ImportOccurrenceGuids needs a concrete id.
        /// </summary>
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public IEnumerable<string> InstanceIds { get; set; }
    }

    public class ImportSystemCommand : CommandRequestComposite
    {
        public string SystemUniqueId { get; set; }
    }

    public class LinkOccurrenceAsInModel : CommandRequest
    {
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public IEnumerable<string> ModelledComponentIds { get; set; }
    }

    public class LinkSystemAsInModel : CommandRequest
    {
        public Maybe<int> SystemInDbId { get; set; }
        public string SystemInModelId { get; set; }
    }

    public class SetComponentMembershipAsInModel : CommandRequest
    {
        /// <summary>
        /// Both lists start empty and cannot be replaced, only filled, matching
        /// SetComponentMembership's handling of SystemsNoLongerAMemberOf.
        /// </summary>
        public SetComponentMembershipAsInModel()
        {
            ModelledComponentIds = new List<string>();
            SystemsNoLongerAMemberOf = new List<PlannedSystemId>();
        }

        public List<string> ModelledComponentIds { get; }
        public string ModelledSystemId { get; set; }
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public Maybe<PlannedSystemId> SystemId { get; set; }
        public List<PlannedSystemId> SystemsNoLongerAMemberOf { get; }
    }

    public class SetOccurrenceRoomMembershipAsInModel : CommandRequest
    {
        public IEnumerable<string> ModelledComponentIds { get; set; }
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public PlannedRoomId RoomId { get; set; }

        /// <summary>
        /// An empty ModelledComponentIds gives an empty list, and null throws. Output looks like:
        /// SetOccurrenceRoomMembershipAsInModel
        /// [ModelledComponentIds: a, b, OccurrenceId: ..., RoomId: ...].
        /// </summary>
        public override string ToString()
        {
            // Placeholder {6} comes first in the format string although it is the last argument,
            // so the class name leads; OccurrenceId and RoomId are rendered through their own
            // ToString.
            return string.Format(
                "{6} [{0}: {1}, {2}: {3}, {4}: {5}]",
                nameof(ModelledComponentIds),
                string.Join(", ", ModelledComponentIds),
                nameof(OccurrenceId),
                OccurrenceId,
                nameof(RoomId),
                RoomId,
                nameof(SetOccurrenceRoomMembershipAsInModel)
            );
        }
    }

    public class SetSystemClassificationRequest : CommandRequest
    {
        public string ModelledSystemId { get; set; }
        /// <summary>
        /// This property named PlannedSystemId is a Maybe&lt;int&gt;, not the PlannedSystemId type
        /// used elsewhere in this file.
        /// </summary>
        public Maybe<int> PlannedSystemId { get; set; }
        public ClassificationEntry Classification { get; set; }
    }

    public class SetSystemComponentAsInModel : CommandRequest
    {
        public string ModelledSystemId { get; set; }
        public string ModelledSystemComponentId { get; set; }
        public Maybe<int> SystemId { get; set; }
        /// <summary>
        /// Each model id has a Maybe&lt;int&gt; planned-side counterpart: SystemId for
        /// ModelledSystemId, SystemComponentOccurrenceId for ModelledSystemComponentId.
        /// </summary>
        public Maybe<int> SystemComponentOccurrenceId { get; set; }
    }

    public class SwapArticleFromThisOccurrenceRequest : CommandRequest
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public PlannedArticleId NewArticleId { get; set; }
    }



    public class PlannedRoom : IAmPlannedRoom
    {
        public PlannedRoomId Id { get; set; }
        public string Description { get; set; }
    }

    public class ModelledSpace : IAmModelledSpaceMaybeLinked
    {
        public ModelledSpaceId Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The right side holds the SpaceNotLinked sentinel when the space has no planned room.
        /// </summary>
        public Either<IAmPlannedRoom, SpaceNotLinked> LinkedPlannedRoom { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
    /// <summary>
    /// The private constructor leaves Statement as the only instance, so every unlinked space
    /// shares that one object.
    /// </summary>
    public sealed class SpaceNotLinked
    {
        private SpaceNotLinked()
        {
        }
        public static readonly SpaceNotLinked Statement = new SpaceNotLinked();
    }

    public sealed class ModelledRoom : IAmModelledRoomMaybeLinked
    {
        public ModelledRoomId Id { get; set; }
        public string Description { get; set; }
        public Either<IAmPlannedRoom, RoomNotLinked> LinkedPlannedRoom { get; set; }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// The exact GetType comparison plus Id-only equality means two ModelledRoom objects with
        /// the same Id are equal even when Description or LinkedPlannedRoom differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ModelledRoom)obj);
        }

        public override int GetHashCode()
        {
            // Hashes only Id, consistent with Equals. A null Id hashes to 0, and two rooms with
            // null Ids compare equal.
            return Id == null ? 0 : Id.GetHashCode();
        }

        private bool Equals(ModelledRoom other)
        {
            // The static object.Equals returns true when both Ids are null and false when only one
            // is; otherwise it defers to Id.Equals.
            return Equals(Id, other.Id);
        }

    }

    /// <summary>
    /// Private constructor as in SpaceNotLinked: Statement is the single instance that marks an
    /// unlinked modelled room.
    /// </summary>
    public sealed class RoomNotLinked
    {
        private RoomNotLinked() 
        {
        }
        public static readonly RoomNotLinked Statement = new RoomNotLinked();
    }

    public class PlannedOccurrence : IAmPlannedOccurrence
    {
        public PlannedOccurrenceId Id { get; set; }
        public string Description { get; set; }
        public int Quantity { get; set; }
        public Either<IAmPlannedRoom, NotInPlannedRoom> InRoom { get; set; }
    }

    /// <summary>
    /// Statement is a shared instance, but the class keeps the implicit public constructor, so
    /// other instances can also be created.
    /// </summary>
    public class NotInPlannedRoom
    {
        public override string ToString()
        {
            return "NotInPlannedRoom";
        }

        public static readonly NotInPlannedRoom Statement = new NotInPlannedRoom();
    }

    public class ModelledInstance : IAmModelledInstance
    {
        public ModelledInstanceId Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// InRoom and InSpace are set independently; an instance can be in a modelled room, a
        /// space, both or neither.
        /// </summary>
        public Either<IAmModelledRoomMaybeLinked, NotInModelledRoom> InRoom { get; set; }
        public Either<IAmModelledSpaceMaybeLinked, NotInModelledSpace> InSpace { get; set; }
    }

    /// <summary>
    /// As a struct with no fields, Statement is the default value, and every NotInModelledRoom
    /// value compares equal under ValueType.Equals.
    /// </summary>
    public struct NotInModelledRoom
    {
        public static readonly NotInModelledRoom Statement;
        public override string ToString()
        {
            return "NotInModelledRoom";
        }
    }

    /// <summary>
    /// Same pattern as NotInPlannedRoom: a shared Statement and a fixed ToString label.
    /// </summary>
    public class NotInModelledSpace
    {
        public override string ToString()
        {
            return "NotInModelledSpace";
        }

        public static readonly NotInModelledSpace Statement = new NotInModelledSpace();
    }
}
