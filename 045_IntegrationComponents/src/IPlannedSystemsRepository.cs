/*
 * Repository contract for planned systems that finds them through modelled system ids, occurrence
 * ids or external ids, reads them by id, and resolves an id to an external id or key.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IPlannedSystemsRepository
    {
        IEnumerable<IRelatedItem<PlannedSystemInfo, ModelledSystemId>> GetLinkedTo(IEnumerable<ModelledSystemId> modelledSystemIds);
        IEnumerable<IRelatedItem<PlannedSystemInfo, PlannedOccurrenceId>> GetRelatedTo(IEnumerable<PlannedOccurrenceId> occurrences);
        IEnumerable<IRelatedItem<PlannedSystemInfo, PlannedSystemExtId>> GetByExtIds(IEnumerable<PlannedSystemExtId> extIds);
        PlannedSystemRead GetByID(PlannedSystemId systemId);
        PlannedSystemExtId ResolveToExtId(PlannedSystemId id);
        /// <summary>
        /// The key depends on the discipline, so the same system id can give a different key for
        /// each discipline.
        /// </summary>
        PlannedSystemKey ResolveToKey(PlannedSystemId id, Discipline discipline);
    }

	/// <summary>
	/// Adds a GetByID that returns the native type. It has the same parameter as the base GetByID,
	/// so an implementing class must implement at least one of them explicitly.
	/// </summary>
	public interface IPlannedSystemsRepository <out TNative>
		: IPlannedSystemsRepository
	{
		TNative GetByID(PlannedSystemId internalId);
	}
}
