/*
 * Builds, from the family instances and MEP systems currently selected in a Revit model, a list of
 * base equipment entries, each carrying its systems and their member components. Each selected
 * instance is expanded into the circuit, duct and pipe systems its connectors reach. Selected
 * systems are then flagged as selected or added, and the entries are split by system kind, sorted,
 * and grouped by base equipment UniqueId. Each system is traversed through SystemGraph to list its
 * components other than its base equipment. Every entry records whether its equipment or system
 * was itself selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Components.SystemGraph;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    internal class ModelledScopeLoader
    {
        /// <summary>
        /// Both selection delegates are invoked on every GetCurrentSelection call, so the result
        /// follows the selection at that moment, not at construction.
        /// </summary>
        private readonly Func<IEnumerable<FamilyInstance>> getSelectedInstances;
        private readonly Func<IEnumerable<MEPSystem>> getSelectedSystems;

        public ModelledScopeLoader(
            Func<IEnumerable<FamilyInstance>> getSelectedInstances, 
            Func<IEnumerable<MEPSystem>> getSelectedSystems)
        {
            this.getSelectedInstances = getSelectedInstances;
            this.getSelectedSystems = getSelectedSystems;
        }

        /// <summary>
        /// Only the grouping is materialized; the final Selects are deferred, so each enumeration
        /// of the result rebuilds and re-inspects every SystemGraph.
        /// </summary>
        public IEnumerable<BaseEquipmentWithSystemsContainer> GetCurrentSelection()
        {
            // ToList makes each selection delegate run once, although the lists are scanned many
            // times below.
            var instances = getSelectedInstances().ToList();
            var selectedSystems = getSelectedSystems().ToList();
            // Entries from a selected instance mark the equipment as selected (true) and the
            // system as not yet selected (false); a system reached through several connectors
            // yields one entry per connection.
            var systems = instances
                .SelectMany(component =>
                    ConnectedSystems(component)
                        .Where(system => IsValidSystem.Invoke(system))
                        .Select(system => new
                        {
                            BaseEqmnt = Maybe.AThing(Tuple.Create(component, true)),
                            System = Tuple.Create(system, false)
                        })).ToList();
            // Entries whose system UniqueId matches a selected system are rebuilt with the system
            // flag true. Selected systems reached by no selected instance are then appended, with
            // their own BaseEquipment, if any, flagged false. Inside the Concat lambda, systems
            // still means the instance-derived list, because ToList runs before the reassignment.
            systems = systems
                .Divide(
                    c => selectedSystems.Any(s => s.UniqueId == c.System.Item1.UniqueId),
                    c => new { c.BaseEqmnt, System = Tuple.Create(c.System.Item1, true) })
                .Yield()
                .SelectMany(all => all.Others.Concat(all.Picked))
                .Concat(
                    selectedSystems.Where(s => !systems.Any(c => s.UniqueId == c.System.Item1.UniqueId)).Select(
                        s => new
                        {
                            BaseEqmnt = Maybe.AThingOrNull(s.BaseEquipment).Take(x => Tuple.Create(x, false)),
                            System = Tuple.Create(s, true)
                        })).ToList();
            // Peels off electrical, then piping, then mechanical entries, casting each system to
            // its concrete type so the sort helpers can read type-specific properties; Others
            // keeps any remaining system kind.
            var allDivided = systems.Yield()
                .Select(all => all
                    .Divide(
                        x => x.System.Item1 is ElectricalSystem,
                        x => new { x.BaseEqmnt, System = Tuple.Create((ElectricalSystem) x.System.Item1, x.System.Item2) })
                    .Yield()
                    .Select(divided => new { Electrical = divided.Picked, divided.Others })
                    .Single())
                .Select(all => all.Others
                    .Divide(
                        x => x.System.Item1 is PipingSystem,
                        x => new { x.BaseEqmnt, System = Tuple.Create((PipingSystem) x.System.Item1, x.System.Item2) })
                    .Yield()
                    .Select(divided => new { Piping = divided.Picked, all.Electrical, divided.Others })
                    .Single())
                .Select(all => all.Others
                    .Divide(
                        x => x.System.Item1 is MechanicalSystem,
                        x => new { x.BaseEqmnt, System = Tuple.Create((MechanicalSystem) x.System.Item1, x.System.Item2) })
                    .Yield()
                    .Select(divided => new { Mechanical = divided.Picked, all.Electrical, all.Piping, divided.Others })
                    .Single())
                .Single();
            // The re-projected entries have the same member names and types as Others, so they
            // share one anonymous type and Union can join them. Output order is mechanical,
            // piping, electrical, then others, and Union drops entries that compare equal member
            // by member.
            var sorted = MechanicalSystemsSorted(allDivided.Mechanical, x => x.System.Item1)
                .Select(x => new { x.BaseEqmnt, System = Tuple.Create((MEPSystem) x.System.Item1, x.System.Item2) })
                .Union(PipingSystemsSorted(allDivided.Piping, x => x.System.Item1)
                    .Select(x => new { x.BaseEqmnt, System = Tuple.Create((MEPSystem) x.System.Item1, x.System.Item2) }))
                .Union(ElectricalSystemsSorted(allDivided.Electrical, x => x.System.Item1)
                    .Select(x => new { x.BaseEqmnt, System = Tuple.Create((MEPSystem) x.System.Item1, x.System.Item2) }))
                .Union(allDivided.Others).ToList();
            
            var groupByBaseComponentEqualityComparer = new GroupByBaseComponentEqualityComparer();
            // The group key is the first entry's key in sorted order, so its selected flag comes
            // from that entry; the flag plays no part in matching.
            var systemsWithGroupedComponents = sorted
                .GroupBy(x => x.BaseEqmnt, groupByBaseComponentEqualityComparer)
                .Select(g => new { BaseEqmnt = g.Key, Systems = g.Select(x => x.System) })
                .ToList();
            
            return systemsWithGroupedComponents.Select(
                bc => Tuple.Create(
                        bc.BaseEqmnt.Take(x => Tuple.Create((IAmInModelComponent)new ComponentInModel(x.Item1), x.Item2)),
                        bc.Systems.Select(s =>
                        {
                            // Logical and base-equipment traversal collects the elements belonging
                            // to the system.
                            var graph = SystemGraph.Create(s.Item1, s.Item1.Document);
                            graph.Inspect(new TraverseSystemSetting(TraverseSystemFlags.Logical | TraverseSystemFlags.BaseEquipment));
                            return Tuple.Create(
                                (IAmInModelSystem)new SystemInModel(s.Item1)
                                {
                                    // The base equipment already heads the container, so it is
                                    // left out of the system's component list.
                                    Components = graph.UnderlyingComponents
                                        .Where(c => !IsBaseComponent(s.Item1, c.Element))
                                        .Select(c => new ComponentInModel(c.Element))
                                        .ToList()
                                }, s.Item2);
                        }).ToList()))
                    .Select(x => new BaseEquipmentWithSystemsContainer
                    {
                        BaseEquipment = x.Item1.TakeMaybe(y => Maybe.AThing(new BaseEquipmentContainer { Occurrence = y.Item1, IsSelectedInModel = y.Item2})),
                        Systems = x.Item2.Select(s => new SystemContainer { System = s.Item1, IsSelectedInModel = s.Item2 }).ToList()
                    });
        }

        /// <summary>
        /// Keys match on the instance UniqueId alone. When either side has no value, Else yields
        /// false, so two empty keys never match and each system without base equipment forms a
        /// group of its own.
        /// </summary>
        private class GroupByBaseComponentEqualityComparer : IEqualityComparer<Maybe<Tuple<FamilyInstance, bool>>>
        {
            public bool Equals(Maybe<Tuple<FamilyInstance, bool>> one, Maybe<Tuple<FamilyInstance, bool>> another)
            {
                return one.SelectMany(x => another, (x, y) => x.Item1.UniqueId == y.Item1.UniqueId).Else(() => false);
            }

            public int GetHashCode(Maybe<Tuple<FamilyInstance, bool>> one)
            {
                return one.Take(x =>
                {
                    unchecked
                    {
                        var hash = 17;
                        // Unchecked lets the multiply-add wrap on overflow instead of throwing;
                        // every empty key hashes to 1 and is then split apart by Equals.
                        hash = hash * 31 + x.Item1.UniqueId.GetHashCode();
                        return hash;
                    }
                }).Else(() => 1);
            }
        }

        /// <summary>
        /// Electrical systems count only when CircuitType is Circuit; mechanical and piping systems
        /// always count. Directly selected systems are not checked against this.
        /// </summary>
        private static Predicate<MEPSystem> IsValidSystem =>
            (system =>
                (system is ElectricalSystem && ((ElectricalSystem) system).CircuitType == CircuitType.Circuit) ||
                system is MechanicalSystem ||
                system is PipingSystem);

        private static bool IsBaseComponent(MEPSystem system, Element element)
        {
            // Returns false when the system has no base equipment, so nothing is excluded from its
            // components.
            return system.BaseEquipment != null && string.Equals(element.UniqueId, system.BaseEquipment.UniqueId);
        }

        private static IEnumerable<MEPSystem> ConnectedSystems(FamilyInstance baseEqmnt)
        {
            // A connection counts when the connector at the far end is owned by an MEP system
            // rather than by another element.
            Func<Connector, Connector, bool> isToSystemConnection =
                ((cHost, cEnd) => cEnd.Owner is MEPSystem);
            // Walks MEPModel to its connectors and every connector they reference; an instance
            // without an MEPModel yields no systems.
            return Maybe.AThingOrNull(baseEqmnt.MEPModel)
                .Take(mepModel => mepModel.ConnectorManager)
                .Take(connectorManager => connectorManager.Connectors)
                .Take(connectors => connectors.OfType<Connector>()
                    .SelectMany(cHost => cHost.AllRefs.OfType<Connector>()
                        .Select(cEnd => new {cHost, cEnd})))
                .Take(connections => connections.Where(connection => isToSystemConnection(connection.cHost, connection.cEnd))
                    .Select(connection => connection.cEnd.Owner).OfType<MEPSystem>())
                .Else(Enumerable.Empty<MEPSystem>);
        }

        private static IEnumerable<T> MechanicalSystemsSorted<T>(IEnumerable<T> items,
            Func<T, MechanicalSystem> selector)
        {
            // Orders by the SystemType value, then by name; OrderBy is stable, so equal keys keep
            // their input order.
            return items.Select(x => new {Item = x, System = selector(x)})
                .OrderBy(x => x.System.SystemType)
                .ThenBy(x => x.System.Name)
                .Select(x => x.Item);
        }

        private static IEnumerable<T> PipingSystemsSorted<T>(IEnumerable<T> items, Func<T, PipingSystem> selector)
        {
            return items.Select(x => new {Item = x, System = selector(x)})
                .OrderBy(x => x.System.SystemType)
                .ThenBy(x => x.System.Name)
                .Select(x => x.Item);
        }

        private static IEnumerable<T> ElectricalSystemsSorted<T>(IEnumerable<T> items,
            Func<T, ElectricalSystem> selector)
        {
            // PanelName and CircuitNumber are compared as strings, so circuit "10" sorts before
            // circuit "2" on the same panel.
            return items.Select(x => new {Item = x, System = selector(x)})
                .OrderBy(x => x.System.PanelName)
                .ThenBy(x => x.System.CircuitNumber)
                .Select(x => x.Item);
        }
    }
}
