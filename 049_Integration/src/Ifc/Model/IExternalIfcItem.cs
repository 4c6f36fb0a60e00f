/*
 * External item whose IFC properties can be listed as IExProperty objects.
 */
using System.Collections.Generic;
using Ifc.Base;
using Integration.Concepts.Model;
using IExProperty = Ifc.Base.IExProperty;

namespace Integration.Ifc.Model
{
    public interface IExternalIfcItem : IExternalItem
    {
        List<IExProperty> GetAllProperties();
    }
}
