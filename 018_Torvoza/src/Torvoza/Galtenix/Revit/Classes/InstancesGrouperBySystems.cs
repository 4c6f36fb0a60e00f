/*
 * Splits Revit instances into groups, first by MEP system and then by equal attribute values. The
 * connectors of each instance give the systems it touches. Each distinct system is ranked by how
 * many instances touch it, and each instance goes to its highest-ranked system, or to one shared
 * group if it has none. Inside each system group, instances that ExternalItemEqualityComparer
 * treats as equal form one container, which also carries the explicit links of its members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.Components.SystemGraph;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class InstancesGrouperBySystems<TDbItem> : IInstsGrouper<RevitInstance, TDbItem>
    {
        /// <summary>
        /// Because the method uses yield return, none of its body runs until the result is
        /// enumerated, and each further enumeration repeats all the work.
        /// </summary>
        public IEnumerable<GroupOfInstancesContainer<RevitInstance, TDbItem>> ExtractGroups(IEnumerable<RevitInstance> externalItems,
            IEnumerable<IExternalAttributeDefinition> attributeCells, IDictionary<RevitInstance, TDbItem> linkedExplicitly,
            IItemWrapperFactory<RevitInstance> wrapperFactory = null, bool takeLabelIntoAccount = false)
        {
            // Materialises the systems of each instance so that GetSystems runs only once per
            // instance.
            var instsWithSystems = externalItems.Select(item => new Tuple<RevitInstance, IList<Autodesk.Revit.DB.MEPSystem>>(item, GetSystems(item).ToList())).ToList();

            // Example: if system A touches 3 instances and system B touches 1, A is ranked first,
            // so an instance connected to both goes to A; OrderByDescending is stable, so tied
            // systems keep the order in which they were first seen.
            var systemsMinusIntsersections = instsWithSystems.SelectMany(tuple => tuple.Item2).Distinct(s => s.UniqueId)
                .Select(s => new Tuple<Autodesk.Revit.DB.MEPSystem, int>(s, instsWithSystems.Count(instInfo => instInfo.Item2.Any(sys => sys.UniqueId == s.UniqueId)))).OrderByDescending(sysInfo => sysInfo.Item2).ToList();

            var systemGroups = new List<Tuple<Autodesk.Revit.DB.MEPSystem, IList<RevitInstance>>>();
            foreach (var instInfo in instsWithSystems)
            {
                // The first ranked entry that shares a system with this instance is its most
                // widely shared system; the result is null when the instance has no systems.
                var systemWithMaxCount = systemsMinusIntsersections.FirstOrDefault(sysInfo => instInfo.Item2.Any(sys => sys.UniqueId == sysInfo.Item1.UniqueId));
                var system = systemWithMaxCount == null ? null : systemWithMaxCount.Item1;

                // The system object comes from the deduplicated ranked list, so instances assigned
                // to one system pass the same object here; object.Equals treats two nulls as
                // equal, which puts every instance without a system into one group.
                var systemGroupInfo = systemGroups.FirstOrDefault(group => Equals(@group.Item1, system));
                if (systemGroupInfo == null)
                {
                    systemGroupInfo = new Tuple<Autodesk.Revit.DB.MEPSystem, IList<RevitInstance>>(system, new List<RevitInstance>());
                    systemGroups.Add(systemGroupInfo);
                }
                systemGroupInfo.Item2.Add(instInfo.Item1);
            }

            // Materialises the attribute list once so the comparer does not enumerate the original
            // sequence again and again.
            var attributesToGroupBy = attributeCells as IList<IExternalAttributeDefinition> ?? attributeCells.ToList();

            foreach (var systemGroup in systemGroups)
            {
                // Grouping happens inside each system group, so instances with equal attributes
                // that belong to different systems still end up in separate containers; each
                // container receives only the explicit links whose key is one of its members.
                var instGroups = systemGroup.Item2
                    .GroupBy(i => i, new ExternalItemEqualityComparer<RevitInstance>(attributesToGroupBy, takeLabelIntoAccount))
                    .Select(g =>
                        new GroupOfInstancesContainer<RevitInstance, TDbItem>(g,
                            linkedExplicitly.Where(link => g.Contains(link.Key)).ToDictionary(link => link.Key,
                                link => link.Value)));
                foreach (var instGroup in instGroups)
                    yield return instGroup;
            }
        }

        /// <summary>
        /// Returns the systems an element belongs to, without duplicate UniqueIds; an instance
        /// without a Revit element has no systems.
        /// </summary>
        private IEnumerable<Autodesk.Revit.DB.MEPSystem> GetSystems(RevitInstance inst)
        {
            var revitElement = inst.RevitElement;
            if (revitElement == null)
                return Enumerable.Empty<Autodesk.Revit.DB.MEPSystem>();

            var systems = new List<Autodesk.Revit.DB.MEPSystem>();
            var connectors = revitElement.Connectors().ToList();
            // Physical and End connectors report the system they belong to directly.
            foreach (var c in connectors.Where(c => c.ConnectorType == ConnectorType.Physical || c.ConnectorType == ConnectorType.End))
            {
                var sys = c.MEPSystem;
                if (sys == null) continue;
                if (systems.All(s => s.UniqueId != sys.UniqueId))
                    systems.Add(sys);
            }
            // End and Reference connectors also yield the systems that own any connector they are
            // joined to; End connectors are checked in both loops, and the UniqueId test keeps
            // each system only once.
            foreach (var c in connectors.Where(c => c.ConnectorType == ConnectorType.End || c.ConnectorType == ConnectorType.Reference))
            {
                foreach (Connector refConn in c.AllRefs) 
                {
                    var sys = refConn.Owner as Autodesk.Revit.DB.MEPSystem;

                    if (sys == null) continue;
                    if (systems.All(s => s.UniqueId != sys.UniqueId))
                        systems.Add(sys);
                }
            }
            return systems;
        }
    }
}
