/*
 * Resolves modelled instances through a repository of containers. A lookup by id returns the
 * container's native Revit instance, and a lookup by external ids maps external id strings to the
 * ids of the matched instances.
 */
using Galtenix.Components;
using Integration.Components;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Import.Services
{
    public class InstancesManager : IInstancesManager<RevitInstance>
    {
        private readonly IModelledInstancesRepository<ModelledInstanceContainer> repository;

        public InstancesManager(IModelledInstancesRepository<ModelledInstanceContainer> repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Explicit interface implementation, so GetById is reachable only through
        /// IInstancesManager&lt;RevitInstance&gt;.
        /// </summary>
        RevitInstance IInstancesManager<RevitInstance>.GetById(ModelledInstanceId id)
        {
            return repository.GetByID(id).Native;
        }

        public IEnumerable<KeyValuePair<string, ModelledInstanceId>> GetByExtIds(IEnumerable<string> extIds)
        {
            // Each key comes from a result's RelatedTo value, not directly from the input string.
            return repository
                .GetByExtIds(extIds.Select(extId => new ModelledInstanceExtId
                                        { Value = extId }))
                .Select(x =>
                new KeyValuePair<string, ModelledInstanceId>(x.RelatedTo.Value, x.Item.Id));
        }
    }
}
