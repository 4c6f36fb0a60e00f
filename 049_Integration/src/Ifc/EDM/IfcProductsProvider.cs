/*
 * Fixes the store reader to IfcProduct and its subtypes and exposes it as an ICanGetIfcObject for
 * products.
 */
using System;
using System.Collections.Generic;
using Integration.IFC.Configuration;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.EDM
{
    public class IfcProductsProvider : IfcObjectsProvider<IfcProduct>, ICanGetIfcObject<IfcProduct>
    {
        public IfcProductsProvider(Func<IIfcObjectStore> getStore, IEnumerable<IfcAttributeToLoad> attributesToLoad) : base(getStore, attributesToLoad)
        {
        }
    }
}
