/*
 * Reads Revit systems from a repository of modelled-system containers. It either unwraps one
 * container by internal id or turns external id strings into internal system ids via the
 * repository's non-generic unique-id lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Galtenix.Components;
using Integration.Components;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Integration.Import.Services
{
	public class ModelledSystemsManager : IModelledSystemsManager
	{
		private readonly IModelledSystemsRepository<ModelledSystemContainer> repository;

		public ModelledSystemsManager(IModelledSystemsRepository<ModelledSystemContainer> repository)
		{
			this.repository = repository;
		}

		public RevitSystem GetByID(ModelledSystemId id)
		{
			var container = repository.GetByID(id);

			// An unknown id yields null rather than an exception.
			if (container == null) return null;

			var item = container.Native;

			return item;
		}

		public IEnumerable<ModelledSystemId> GetByExtIds(IEnumerable<string> extIds)
		{
			return ((IModelledSystemsRepository)repository).GetByUniqueIds(extIds.Select(extId => new ModelledSystemExtId { Value = extId }))
				.Select(x => x.Id);
		}
	}
}
