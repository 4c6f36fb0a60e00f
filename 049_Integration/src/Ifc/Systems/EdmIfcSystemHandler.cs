/*
 * Syncs Domain.System items with IFC systems from the store, in the same way the room handler does
 * for spaces. Create builds the SyncManager and an IfcSystemsProvider that loads the string id and
 * EDMI select of each EDM attribute definition. The protected constructor keeps Create as the way
 * in from outside. The short name IfcSystem refers to the model wrapper, while the store type is
 * written out in full.
 */
using Domain;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Systems;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using IfcSystem = Integration.IFC.Model.IfcSystem;

namespace Integration.IFC.Systems
{
    public class EdmIfcSystemHandler : EdmIfcObjectHandler<Domain.System, IExternalSystem>
    {
        private readonly ICanGetIfcObject<Torvoza.Edm.IfcClasses.IfcSystem> externalSystemsStore;

        /// <summary>
        /// Holds the model IfcSystem wrappers, not the store's IfcSystem class; null means load on
        /// the next request.
        /// </summary>
        private IList<IfcSystem> cachedResult; 

        protected EdmIfcSystemHandler(IAttributeConfiguration configuration, Concepts.SyncManager<IExternalSystem, Domain.System> syncManager,
            ICanGetIfcObject<Torvoza.Edm.IfcClasses.IfcSystem> externalSystemsStore)
            : base(configuration, syncManager, false)
        {
            this.externalSystemsStore = externalSystemsStore;
        }

        public static EdmIfcSystemHandler Create(IAttributeConfiguration configuration, Func<IIfcObjectStore> getStore)
        {
            var config = configuration;
            var manager = new Concepts.SyncManager<IExternalSystem, Domain.System>(config);

            // Only EdmExternalAttributeDefinition entries pass OfType; other definitions are left
            // out of what the provider loads.
            var attributesToLoad =
                config.Elements.Select(x => x.ExternalAttributeDefinition)
                       .OfType<EdmExternalAttributeDefinition>()
                       .Select(att => new Configuration.IfcAttributeToLoad()
                                          {
                                              Key = att.StringId,
                                              Value = att.GetEdmiSelect()
                                          });

            var allExternalSystemProvider = new IfcSystemsProvider(
                () => getStore(), attributesToLoad);

            return new EdmIfcSystemHandler(config, manager, allExternalSystemProvider);
        }

        public override void OnDataSourceChanged()
        {
            // Forces the next GetExternalItems call to query the store again.
            cachedResult = null;
        }

        /// <summary>
        /// The first call loads and wraps every system; later calls return the same list until
        /// the data source changes.
        /// </summary>
        public override IEnumerable<IExternalSystem> GetExternalItems()
        {
            // Each store system is wrapped before caching, and the cached list itself is returned,
            // so all callers share one list.
            return (cachedResult =
                (cachedResult ??
                    (from system in this.externalSystemsStore.GetFromStore()
                     let ifc = new IfcSystem(system)
                     select ifc).ToList()));
        }
    }
}
