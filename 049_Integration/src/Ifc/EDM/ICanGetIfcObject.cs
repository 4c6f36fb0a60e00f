/*
 * Source of IFC objects of one kind; the out parameter lets a loader of a derived type stand in
 * for a base type.
 */
using System.Collections.Generic;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.EDM
{
    public interface ICanGetIfcObject<out TExternal>
    {
        IEnumerable<TExternal> GetFromStore();
    }
}
