/*
 * Gives the import access to modelled Revit systems. A lookup by internal id unwraps the stored
 * container to its native RevitSystem, and a lookup by external id strings returns only the
 * matching internal ids.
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
    using Infrastructure.Framework.Concepts;

    public class ModelledSystemsManager : IModelledSystemsManager
    {
        private readonly IModelledSystemsRepository<IModelledSystemContainer> repository;

        public ModelledSystemsManager(IModelledSystemsRepository<IModelledSystemContainer> repository)
        {
            this.repository = repository;
        }

        public RevitSystem GetByID(ModelledSystemId id)
        {
            var revitSystemContainer = this.repository.GetByID(id);
            // A missing system yields null, and the container is cast and unwrapped only when one
            // was found.
            return revitSystemContainer == null ? null : ((ModelledSystemContainer)revitSystemContainer).Native;
        }

        public IEnumerable<ModelledSystemId> GetByExtIds(IEnumerable<string> extIds)
        {
            // Unlike the instances manager, this uses GetByUniqueIds and keeps only the ids, so
            // callers can't tell which input string each id came from.
            return this.repository.GetByUniqueIds(extIds.Select(extId => new ModelledSystemExtId { Value = extId })).Select(x => x.Id);
        }
    }
}
