/*
 * Resolves modelled systems: one Revit system by id, and system ids from a set of external ids.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Integration.Import
{
    public interface IModelledSystemsManager
    {
        RevitSystem GetByID(ModelledSystemId id);
        IEnumerable<ModelledSystemId> GetByExtIds(IEnumerable<string> extIds);
    }
}
