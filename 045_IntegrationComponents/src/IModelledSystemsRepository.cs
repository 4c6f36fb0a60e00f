/*
 * Repository contract for modelled systems that reads the selection or systems by external id, and
 * finds systems through instance ids or planned system ids.
 */
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IModelledSystemsRepository
    {
        IEnumerable<ModelledSystemInfo> GetSelected();
        IEnumerable<ModelledSystemInfo> GetByUniqueIds(IEnumerable<ModelledSystemExtId> systemIds);
        /// <summary>
        /// Each result pairs a system with the instance id that led to it.
        /// </summary>
        IEnumerable<IRelatedItem<ModelledSystemInfo, ModelledInstanceId>> GetRelatedTo(IEnumerable<ModelledInstanceId> instances);
        /// <summary>
        /// Each result pairs a system with the planned system id that led to it.
        /// </summary>
        IEnumerable<IRelatedItem<ModelledSystemInfo, PlannedSystemId>> GetLinkedTo(IEnumerable<PlannedSystemId> plannedSystemIds);
        /// <summary>
        /// Maps an internal id back to the external id and, on the next line, to the key.
        /// </summary>
        ModelledSystemExtId ResolveToExtID(ModelledSystemId id);
        ModelledSystemKey ResolveToKey(ModelledSystemId id);
    }

	/// <summary>
	/// Adds typed access to the native object behind an id. Its GetByID has the same parameter as
	/// the base, so the base methods stay reachable through the non-generic interface.
	/// </summary>
	public interface IModelledSystemsRepository <out TNative>
		: IModelledSystemsRepository
	{
		TNative GetByID(ModelledSystemId id);
	}
}
