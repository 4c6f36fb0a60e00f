/*
 * Reads every object of one IFC type, including subtypes, from a store fetched through a delegate,
 * loading the configured attribute selects with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.IFC.Configuration;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.EDM
{
    public abstract class IfcObjectsProvider<TNative> where TNative : IfcObjectDefinition
    {
        private readonly Func<IIfcObjectStore> getStore;
        private readonly IEnumerable<IfcAttributeToLoad> attributesToLoad;

        protected IfcObjectsProvider(Func<IIfcObjectStore> getStore, IEnumerable<IfcAttributeToLoad> attributesToLoad)
        {
            this.getStore = getStore;
            this.attributesToLoad = attributesToLoad;
        }

        public IEnumerable<TNative> GetFromStore()
        {
            // The delegate runs on each call, so a store swapped in later is the one read.
            var store = getStore.Invoke();
            // No attributes to load passes null; otherwise the selects are joined with ', '.
            var attributes = attributesToLoad.Any() ? string.Join(", ", attributesToLoad.Select(x=>x.Value)) : null;
            return store.GetAllWithSubtypes<TNative>(attributes: attributes).ToList();
        }
    }
}
