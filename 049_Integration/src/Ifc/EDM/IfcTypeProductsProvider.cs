/*
 * Fixes the store reader to IfcTypeProduct and its subtypes and exposes it as an ICanGetIfcObject
 * for type products.
 */
using System;
using System.Collections.Generic;
using Integration.IFC.Configuration;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.EDM
{
    public class IfcTypeProductsProvider : IfcObjectsProvider<IfcTypeProduct>, ICanGetIfcObject<IfcTypeProduct>
    {
        public IfcTypeProductsProvider(Func<IIfcObjectStore> getStore, IEnumerable<IfcAttributeToLoad> attributesToLoad) : base(getStore, attributesToLoad)
        {
        }
    }
}
