/*
 * Looks up Revit instances in a repository of modelled-instance containers. It can unwrap one
 * container by internal id, or map external id strings to internal ids through the same
 * repository's non-generic interface.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Components;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Integration.Import.Services
{
	public class InstancesManager : IInstancesManager<RevitInstance>
	{
		private readonly IModelledInstancesRepository<Galtenix.Components.ModelledInstanceContainer> repository;

		public InstancesManager(IModelledInstancesRepository<Galtenix.Components.ModelledInstanceContainer> repository)
		{
			this.repository = repository;
		}

		/// <summary>
		/// An explicit implementation, so it can only be called through
		/// IInstancesManager&lt;RevitInstance&gt;; the result is the container's Native object.
		/// </summary>
		RevitInstance IInstancesManager<RevitInstance>.GetByID(ModelledInstanceId id)
		{
			var container = repository.GetByID(id);

			var instance = container.Native;

			return instance;
		}

		public IEnumerable<KeyValuePair<string, ModelledInstanceId>> GetByExtIds(IEnumerable<string> extIds)
		{
			var idMapper = ((IModelledInstancesRepository)repository).GetByExtIds(extIds.Select(extId => new ModelledInstanceExtId { Value = extId }));

			return idMapper.Select(x => new KeyValuePair<string, ModelledInstanceId>(x.RelatedTo.Value, x.Item.Id));
		}
	}
}
