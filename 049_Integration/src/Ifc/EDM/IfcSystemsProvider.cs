/*
 * Fixes the store reader to IfcSystem and its subtypes and exposes it as an ICanGetIfcObject for
 * systems.
 */
using System;
using System.Collections.Generic;
using Integration.IFC.Configuration;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.EDM
{
    public class IfcSystemsProvider : IfcObjectsProvider<IfcSystem>, ICanGetIfcObject<IfcSystem>
    {
        public IfcSystemsProvider(Func<IIfcObjectStore> getStore, IEnumerable<IfcAttributeToLoad> attributesToLoad) : base(getStore, attributesToLoad)
        {
        }
    }
}
