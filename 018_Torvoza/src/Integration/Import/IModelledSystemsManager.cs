/*
 * Looks up modelled systems. It returns one RevitSystem by typed id, or the typed ids that match
 * external id strings.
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
