/*
 * Fixes the store reader to IfcSpace and its subtypes and exposes it as an ICanGetIfcObject for
 * spaces.
 */
using System;
using System.Collections.Generic;
using Integration.IFC.Configuration;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.EDM
{
    public class IfcSpacesProvider : IfcObjectsProvider<IfcSpace>, ICanGetIfcObject<IfcSpace>
    {
        public IfcSpacesProvider(Func<IIfcObjectStore> getStore, IEnumerable<IfcAttributeToLoad> attributesToLoad) : base(getStore, attributesToLoad)
        {
        }
    }
}
