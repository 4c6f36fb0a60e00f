using System.Collections.Generic;
using Ifc.Base;
using Integration.Concepts.Model;

namespace Integration.Ifc.Model
{
    /// <summary>
    /// An external item exposing all its IFC properties.
    /// </summary>
    public interface IExternalIfcItem : IExternalItem
    {
        List<IExProperty> GetAllProperties();
    }
}
