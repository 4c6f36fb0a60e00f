/*
 * Repository contract for planned rooms that finds them through occurrence ids, modelled room ids
 * or modelled space ids, reads them by id, and resolves an id to keys.
 */
using System;
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IPlannedRoomsRepository
    {
        IEnumerable<IRelatedItem<PlannedRoomInfo, PlannedOccurrenceId>> GetRelatedTo(IEnumerable<PlannedOccurrenceId> occurrenceIds);
        /// <summary>
        /// These two GetLinkedTo overloads differ only in their id type, so the type of the
        /// argument chooses the room or the space lookup.
        /// </summary>
        IEnumerable<IRelatedItem<PlannedRoomInfo, ModelledRoomId>> GetLinkedTo(IEnumerable<ModelledRoomId> modelledIds);
        IEnumerable<IRelatedItem<PlannedRoomInfo, ModelledSpaceId>> GetLinkedTo(IEnumerable<ModelledSpaceId> modelledIds);
        PlannedRoomRead GetByID(PlannedRoomId id);
		/// <summary>
		/// A planned room resolves to two keys, matching the RoomKey and SpaceKey pair on the
		/// planned room container.
		/// </summary>
		Tuple<PlannedRoomKey, PlannedRoomKey> ResolveToKey(PlannedRoomId id);
	}

	/// <summary>
	/// Adds a GetByID that returns the native type. It has the same parameter as the base GetByID,
	/// so an implementing class must implement at least one of them explicitly.
	/// </summary>
	public interface IPlannedRoomsRepository <out TNative> : IPlannedRoomsRepository
	{
		TNative GetByID(PlannedRoomId internalId);
	}
}
