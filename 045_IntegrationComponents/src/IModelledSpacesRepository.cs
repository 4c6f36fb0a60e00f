/*
 * Repository contract for modelled spaces that finds them through modelled instance ids or planned
 * room ids, and resolves a space id to a room key.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
	public interface IModelledSpacesRepository
	{
		/// <summary>
		/// Each result pairs a space with the instance id it was found through.
		/// </summary>
		IEnumerable<IRelatedItem<ModelledSpaceInfo, ModelledInstanceId>> GetRelatedTo(
			IEnumerable<ModelledInstanceId> instanceIds);

		IEnumerable<IRelatedItem<ModelledSpaceInfo, PlannedRoomId>> GetLinkedTo(IEnumerable<PlannedRoomId> plannedIds);
		ModelledRoomKey ResolveToKey(ModelledSpaceId spaceId);
	}
}
