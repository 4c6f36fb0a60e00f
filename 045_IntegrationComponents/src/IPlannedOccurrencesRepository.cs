/*
 * Repository contract for planned occurrences that reads them by id, finds them through system,
 * article or modelled instance ids, and resolves an occurrence id to its key, system, article or
 * room.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IPlannedOccurrencesRepository
    {
        PlannedOccurrenceRead GetByID(PlannedOccurrenceId internalId);
        /// <summary>
        /// Each result pairs a PlannedOccurrencesInfo with the system id it belongs to.
        /// </summary>
        IEnumerable<IRelatedItem<PlannedOccurrencesInfo, PlannedSystemId>> GetRelatedTo(IEnumerable<PlannedSystemId> systemIds);
        /// <summary>
        /// Each result pairs a single PlannedOccurrenceInfo with the modelled instance id it is
        /// linked to.
        /// </summary>
        IEnumerable<IRelatedItem<PlannedOccurrenceInfo, ModelledInstanceId>> GetLinkedTo(IEnumerable<ModelledInstanceId> instanceIds);
        /// <summary>
        /// Each result pairs a PlannedOccurrencesInfo with the article id it belongs to. This
        /// overload is told apart from the system overload only by the id type.
        /// </summary>
        IEnumerable<IRelatedItem<PlannedOccurrencesInfo, PlannedArticleId>> GetRelatedTo(IEnumerable<PlannedArticleId> itemIds);
        PlannedOccurrenceKey ResolveToKey(PlannedOccurrenceId id);
        /// <summary>
        /// Each of these resolvers takes the same occurrence id and returns one of its owning
        /// references: system, article or room.
        /// </summary>
        PlannedSystemExtId ResolveToSystemExtId(PlannedOccurrenceId id);
        PlannedArticleExtId ResolveToArticleId(PlannedOccurrenceId id);
        PlannedRoomExtId ResolveToRoomExtId(PlannedOccurrenceId id);
        /// <summary>
        /// Each result pairs an occurrence with the external id it was requested by.
        /// </summary>
        IEnumerable<IRelatedItem<PlannedOccurrenceInfo, PlannedOccurrenceExtId>> GetByExtIds(IEnumerable<PlannedOccurrenceExtId> extIds);
    }

	/// <summary>
	/// Adds a GetByID that returns the native type. It has the same parameter as the base GetByID,
	/// so an implementing class must implement at least one of them explicitly.
	/// </summary>
	public interface IPlannedOccurrencesRepository<out TNative> : IPlannedOccurrencesRepository
	{
		TNative GetByID(PlannedOccurrenceId internalId);
	}
}
