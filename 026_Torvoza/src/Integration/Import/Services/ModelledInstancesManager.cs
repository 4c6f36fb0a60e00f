/*
 * Resolves modelled instances for the import. Internal ids are turned back into the native Revit
 * instance held in a repository container. External id strings are wrapped as typed ext ids and
 * looked up to find their internal ids.
 */
using Torvoza.Galtenix.Revit.Classes;

namespace Integration.Import.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Galtenix.Components;
    using Integration.Components;
    using Integration.Components.Concepts;
    using Integration.Components.Loading.Modelled;

    public class ModelledInstancesManager : IInstancesManager<IRevitInstance>, IInstancesManager
    {
        private readonly IModelledInstancesRepository<IModelledInstanceContainer> repository;

        public ModelledInstancesManager(IModelledInstancesRepository<IModelledInstanceContainer> repository)
        {
            this.repository = repository;
        }

        IRevitInstance IInstancesManager<IRevitInstance>.GetById(ModelledInstanceId id)
        {
            return ((ModelledInstanceContainer)this.repository.GetByID(id)).Native;
        }

        public IEnumerable<KeyValuePair<string, ModelledInstanceId>> GetByExtIds(IEnumerable<string> extIds)
        {
            // Each result pairs the internal id with the ext id string it was matched on, read
            // from RelatedTo rather than taken from the input order.
            return this.repository.GetByExtIds(extIds.Select(extId => new ModelledInstanceExtId { Value = extId }))
                .Select(x => new KeyValuePair<string, ModelledInstanceId>(x.RelatedTo.Value, x.Item.Id));
        }
    }
}
