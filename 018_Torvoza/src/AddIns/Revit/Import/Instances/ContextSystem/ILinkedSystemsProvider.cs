/*
 * Looks up, for a set of system ids, the pairings of modelled and planned systems.
 */
using System.Collections.Generic;
using Integration.Components.Matching;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public interface ILinkedSystemsProvider
    {
        IEnumerable<SystemModelledVsPlanned> GetSystemLinks(IEnumerable<string> systemIds);
    }
}
