/*
 * Groups Revit instances first by a single MEP system each, then, within each system, by attribute
 * equality, and yields one container per resulting group. GetSystems collects every distinct
 * system that an instance's connectors belong to. Systems are ranked by how many instances touch
 * them, and each instance joins the highest-ranked system it belongs to, or a null-system group if
 * it has none. Each system group is then split using ExternalItemEqualityComparer. Results are
 * yielded lazily, so none of this work runs until the sequence is enumerated.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using Autodesk.Revit.DB;
    using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
    using Torvoza.Galtenix.Revit.Components.SystemGraph;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Extensions;

    using Integration.Concepts;

    /// <summary>
    /// Represents functionality for retrieving groups of specified Revit file elements after
    /// grouping elements by systems and attributes.
    /// </summary>
    public class InstancesGrouperBySystems<TDbItem> : IInstanceGrouper<RevitInstance, TDbItem>
    {
        /// <summary>
        /// Retrieve groups of files instances by systems and attributes.
        /// </summary>
        /// <param name="externalItems">Enumeration of instances which should be grouped.</param>
        /// <param name="attributeCells">Component attributes.</param>
        /// <param name="linkedExplicitly">Explicitly linked elements.</param>
        /// <param name="takeLabelIntoAccount">
        /// <c>true</c> if element's label should be considered while comparing elements; otherwise, <c>false</c>.
        /// </param>
        /// <returns>Groups of specified Revit file instances.</returns>
        public IEnumerable<GroupOfInstancesContainer<RevitInstance, TDbItem>> ExtractGroups(
            IEnumerable<RevitInstance> externalItems,
            IEnumerable<IExternalAttributeDefinition> attributeCells,
            IReadOnlyDictionary<RevitInstance, TDbItem> linkedExplicitly,
            bool takeLabelIntoAccount = false)
        {
            // This is materialised so that GetSystems runs once per instance, because the later
            // steps scan this list repeatedly.
            var instsWithSystems = externalItems.Select(item => new Tuple<RevitInstance, IList<MEPSystem>>(item, this.GetSystems(item).ToList())).ToList();
            // Pairs each system, distinct by UniqueId, with the number of instances connected to
            // it, most shared first. For example, system A touching 3 instances and system B
            // touching 1 gives [A:3, B:1]. OrderByDescending is stable, so tied systems keep the
            // order in which they were first seen.
            var systems = instsWithSystems.SelectMany(tuple => tuple.Item2).DistinctByOrEmpty(s => s.UniqueId).Select(s => new Tuple<MEPSystem, int>(s, instsWithSystems.Count(instInfo => instInfo.Item2.Any(sys => sys.UniqueId == s.UniqueId)))).OrderByDescending(sysInfo => sysInfo.Item2).ToList();
            var instsBySystems = new List<Tuple<MEPSystem, IList<RevitInstance>>>();
            foreach (var instInfo in instsWithSystems)
            {
                // Takes the first ranked system that this instance belongs to, so an instance in
                // both A and B goes to A. An instance with no systems gets null here.
                var sysInfo = systems.FirstOrDefault(sys => instInfo.Item2.Any(s => s.UniqueId == sys.Item1.UniqueId));
                MEPSystem system = sysInfo == null ? null : sysInfo.Item1;
                // This is a linear lookup using object.Equals. A null system matches the group
                // already created for an earlier instance without systems.
                Tuple<MEPSystem, IList<RevitInstance>> group = instsBySystems.FirstOrDefault(group_ => Equals(group_.Item1, system));
                if (group == null)
                {
                    group = new Tuple<MEPSystem, IList<RevitInstance>>(system, new List<RevitInstance>());
                    instsBySystems.Add(group);
                }
                group.Item2.Add(instInfo.Item1);
            }

            // The list is reused if attributeCells already is one, so a lazy sequence is not
            // re-enumerated by each comparer.
            var comparerEtrnElmnts = attributeCells as IList<IExternalAttributeDefinition> ?? attributeCells.ToList();
            // A fresh comparer is built for each system group, so instances are merged only if
            // they share a system. Each container receives only the entries of linkedExplicitly
            // whose keys are members of that group.
            foreach (var grsAggregated in instsBySystems.Select(instsBySystem => instsBySystem.Item2.GroupBy(i => i, new ExternalItemEqualityComparer<RevitInstance>(comparerEtrnElmnts, takeLabelIntoAccount)).Select(g => new GroupOfInstancesContainer<RevitInstance, TDbItem>(g, linkedExplicitly.Where(link => g.Contains(link.Key)).ToDictionary(link => link.Key, link => link.Value)))))
            {
                foreach (var grs in grsAggregated)
                {
                    yield return grs;
                }
            }
        }

        /// <summary>
        /// Gathers the distinct systems, by UniqueId, in two passes. The first pass takes systems
        /// reported directly on logical and end connectors. The second takes systems that own
        /// connectors referenced from end and reference connectors. A null element yields no
        /// systems.
        /// </summary>
        private IEnumerable<MEPSystem> GetSystems(RevitInstance inst)
        {
            var element = inst.RevitElement;
            if (element == null)
            {
                return Enumerable.Empty<MEPSystem>();
            }

            var systems = new List<MEPSystem>();
            var connectors = element.Connectors().ToList();
            foreach (var connector in connectors.Where(c => c.ConnectorType == ConnectorType.Logical || c.ConnectorType == ConnectorType.End))
            {
                var sys = connector.MEPSystem;
                if (sys != null && systems.All(s => s.UniqueId != sys.UniqueId))
                {
                    systems.Add(sys);
                }
            }

            foreach (var connector in connectors.Where(c => c.ConnectorType == ConnectorType.End || c.ConnectorType == ConnectorType.Reference))
            {
                foreach (Connector rConnector in connector.AllRefs)
                {
                    // The `as` cast skips referenced connectors whose owner is not an MEPSystem.
                    var sys = rConnector.Owner as MEPSystem;
                    if (sys != null && systems.All(s => s.UniqueId != sys.UniqueId))
                    {
                        systems.Add(sys);
                    }
                }
            }

            return systems;
        }
    }
}
