/*
 * Builds the current MEP selection as groups of systems keyed by their base equipment.
 * GetCurrentSelection expands the selected family instances into the valid systems they connect to
 * and adds selected systems that none of them reached, flagging what was picked directly. It then
 * splits the list by system kind, sorts each kind and groups by base equipment UniqueId. Each
 * system is inspected one level deep through SystemGraph to list its non-base components.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using Infrastructure.Syntax;
    using Torvoza.Galtenix.Revit.Components.SystemGraph;

    internal class ModelledScopeLoader
    {
        /// <summary>
        /// Each callback is invoked once per GetCurrentSelection call and its result is
        /// materialised with ToList, so every call sees the selection as it is then.
        /// </summary>
        private readonly Func<IEnumerable<FamilyInstance>> getSelectedInstances;
        private readonly Func<IEnumerable<MEPSystem>> getSelectedSystems;

        public ModelledScopeLoader(Func<IEnumerable<FamilyInstance>> getSelectedInstances, Func<IEnumerable<MEPSystem>> getSelectedSystems)
        {
            this.getSelectedInstances = getSelectedInstances;
            this.getSelectedSystems = getSelectedSystems;
        }

        public IEnumerable<Tuple<Maybe<Tuple<IAmInModelComponent, bool>>, List<Tuple<IAmInModelSystem, bool>>>> GetCurrentSelection()
        {
            var selectedComponents = this.getSelectedInstances().ToList();
            var selectedSystems = this.getSelectedSystems().ToList();
            // Each pair flags the component true, since it was selected, and the system
            // provisionally false; a system reached through several connectors is not
            // de-duplicated here.
            var systems =
                selectedComponents.SelectMany(
                        component =>
                        ConnectedSystems(component)
                            .Where(system => IsValidSystem(system))
                            .Select(system => new { BaseEqmnt = Maybe.AThing(Tuple.Create(component, true)),
                                                    System = Tuple.Create(system, false) }))
                                  .ToList();
            // Systems that are also explicitly selected get their flag set to true and are placed
            // after the unselected ones. Selected systems that no component reached are appended
            // with their base equipment, if any, flagged false. The inner check still sees the
            // component-derived list, because the reassignment happens only after ToList returns.
            systems = systems
                .Divide(
                    c => selectedSystems.Any(s => s.UniqueId == c.System.Item1.UniqueId),
                    c => new { BaseEqmnt = c.BaseEqmnt, System = Tuple.Create(c.System.Item1, true) })
                .Yield()
                .SelectMany(split => split.Others.Concat(split.Picked))
                .Concat(selectedSystems
                        .Where(s => !systems.Any(c => s.UniqueId == c.System.Item1.UniqueId))
                        .Select(s => new { BaseEqmnt = Maybe.AThingOrNull(s.BaseEquipment).Take(x => Tuple.Create(x, false)),
                                           System = Tuple.Create(s, true) }))
                .ToList();
            // Splits the list in three passes, electrical, piping, then mechanical, casting each
            // picked part so kind-specific sort keys are reachable. A selected system of any other
            // MEPSystem type stays in Others. Yield and Single only wrap intermediates so the
            // steps chain.
            var divided = systems.Yield()
                .Select(current => current.Divide(
                        x => x.System.Item1 is ElectricalSystem,
                        x => new { BaseEqmnt = x.BaseEqmnt, System = Tuple.Create((ElectricalSystem)x.System.Item1, x.System.Item2) })
                    .Yield()
                    .Select(parts => new { Electrical = parts.Picked, Others = parts.Others })
                    .Single())
                .Select(current => current.Others.Divide(
                        x => x.System.Item1 is PipingSystem,
                        x => new { BaseEqmnt = x.BaseEqmnt, System = Tuple.Create((PipingSystem)x.System.Item1, x.System.Item2) })
                    .Yield()
                    .Select(parts => new { Piping = parts.Picked, Electrical = current.Electrical, Others = parts.Others })
                    .Single())
                .Select(current => current.Others.Divide(
                        x => x.System.Item1 is MechanicalSystem,
                        x => new { BaseEqmnt = x.BaseEqmnt, System = Tuple.Create((MechanicalSystem)x.System.Item1, x.System.Item2) })
                    .Yield()
                    .Select(parts => new { Mechanical = parts.Picked, Electrical = current.Electrical, Piping = current.Piping, Others = parts.Others })
                    .Single())
                .Single();
            // Casting back to MEPSystem gives all four sequences one anonymous type. Union keeps
            // first-occurrence order: mechanical, piping, electrical, then others.
            var all =
                MechanicalSystemsSorted(divided.Mechanical, x => x.System.Item1)
                    .Select(s => new { BaseEqmnt = s.BaseEqmnt, System = Tuple.Create((MEPSystem)s.System.Item1, s.System.Item2) })
                .Union(
                    PipingSystemsSorted(divided.Piping, x => x.System.Item1)
                        .Select(s => new { BaseEqmnt = s.BaseEqmnt, System = Tuple.Create((MEPSystem)s.System.Item1, s.System.Item2) }))
                .Union(ElectricalSystemsSorted(divided.Electrical, x => x.System.Item1)
                            .Select(s => new { BaseEqmnt = s.BaseEqmnt, System = Tuple.Create((MEPSystem)s.System.Item1, s.System.Item2) }))
                .Union(divided.Others)
                .ToList();
            // Grouping ignores the selected flag, so the group key and its flag come from the
            // first entry met for that equipment.
            var bygEqmntComparer = new GroupByBaseComponentEqualityComparer();

            var byeEqmnt =
                all.GroupBy(x => x.BaseEqmnt, bygEqmntComparer)
                    .Select(g => new { BaseEqmnt = g.Key, Systems = g.Select(x => x.System) }).ToList();
            // The outer sequence stays lazy, so every enumeration of the result rebuilds and
            // re-inspects the system graphs.
            var result = byeEqmnt.Select(
                bc => Tuple.Create(
                    bc.BaseEqmnt.Take(x => Tuple.Create((IAmInModelComponent)new ComponentInModel(x.Item1), x.Item2)),
                    bc.Systems.Select(
                        s =>
                        {
                            var systemGraph = SystemGraph.Create(s.Item1, s.Item1.Document);
                            // OneLevelOnly limits inspection to components directly in this
                            // system. The base equipment is then filtered out so that it appears
                            // only as the group key.
                            systemGraph.Inspect(new TraverseSystemSetting(TraverseSystemFlags.OneLevelOnly));
                            return Tuple.Create(
                                (IAmInModelSystem)
                                new SystemInModel(s.Item1)
                                    {
                                        Components = systemGraph.UnderlyingComponents
                                            .Where(c => !IsBaseComponent(s.Item1, c.Element))
                                            .Select(c => new ComponentInModel(c.Element)).ToList()
                                    },
                                s.Item2);
                        }).ToList()));
            return result;
        }

        private static Predicate<MEPSystem> IsValidSystem
        {
            get
            {
                // && binds tighter than ||, so only electrical systems face the CircuitType test,
                // and the cast runs after the is check succeeds; mechanical and piping systems
                // pass unconditionally.
                return system => system is ElectricalSystem && ((ElectricalSystem)system).CircuitType == CircuitType.Circuit ||
                                 system is MechanicalSystem || system is PipingSystem;
            }
        }

        private static bool IsBaseComponent(MEPSystem system, Element element)
        {
            // Matching is by UniqueId; a system without base equipment excludes nothing.
            if (system.BaseEquipment != null)
                return string.Equals(element.UniqueId, system.BaseEquipment.UniqueId);
            return false;
        }

        private static IEnumerable<MEPSystem> ConnectedSystems(FamilyInstance baseEqmnt)
        {
            // Only the far end's owner decides; the host connector is ignored.
            Func<Connector, Connector, bool> isToSystemConnection = (cHost, cEnd) => cEnd.Owner is MEPSystem;
            // Pairs each host connector with every connector it references and keeps owners that
            // are MEP systems. Else yields an empty sequence when the Maybe chain holds no value,
            // such as for an instance without an MEP model.
            return Maybe.AThingOrNull(baseEqmnt.MEPModel)
                .Take(mepModel => mepModel.ConnectorManager)
                .Take(connectorManager => connectorManager.Connectors)
                .Take(connectors => connectors.OfType<Connector>()
                    .SelectMany(
                    cHost => cHost.AllRefs.OfType<Connector>().Select(cEnd => new { cHost, cEnd })))
                .Take(
                    connections => connections.Where(connection => isToSystemConnection(connection.cHost, connection.cEnd))
                                              .Select(connection => connection.cEnd.Owner)
                                              .OfType<MEPSystem>())
                .Else(() => Enumerable.Empty<MEPSystem>());
        }

        /// <summary>
        /// Equal only when both options hold an instance with the same UniqueId; the bool flag is
        /// ignored.
        /// </summary>
        private class GroupByBaseComponentEqualityComparer : IEqualityComparer<Maybe<Tuple<FamilyInstance,bool>>>
        {
            public bool Equals(Maybe<Tuple<FamilyInstance, bool>> one, Maybe<Tuple<FamilyInstance, bool>> another)
            {
                // Two empty options compare unequal, so in GroupBy every system without base
                // equipment forms its own group.
                return one.SelectMany(x => another, (x, y) => x.Item1.UniqueId == y.Item1.UniqueId).Else(() => false);
            }

            public int GetHashCode(Maybe<Tuple<FamilyInstance, bool>> one)
            {
                return one.Take(x =>
                {
                    unchecked
                    {
                        // With a value the hash is 17 * 31 + h = 527 + h, where h is the UniqueId
                        // hash, and unchecked lets it wrap on overflow. Empty options hash to 1.
                        int hash = 17;
                        hash = hash * 31 + x.Item1.UniqueId.GetHashCode();
                        return hash;
                    }
                }).Else(() => 1);
            }
        }

        /// <summary>
        /// Orders by system type, then by name; OrderBy is stable, so ties keep their input order.
        /// The piping sort below works the same way.
        /// </summary>
        private static IEnumerable<T> MechanicalSystemsSorted<T>(IEnumerable<T> items, Func<T, MechanicalSystem> selector)
        {
            return items.Select(x => new { Item = x, System = selector(x) })
                .OrderBy(x => x.System.SystemType)
                .ThenBy(x => x.System.Name)
                .Select(x => x.Item);
        }

        private static IEnumerable<T> PipingSystemsSorted<T>(IEnumerable<T> items, Func<T, PipingSystem> selector)
        {
            return items.Select(x => new { Item = x, System = selector(x) })
                .OrderBy(x => x.System.SystemType)
                .ThenBy(x => x.System.Name)
                .Select(x => x.Item);
        }

        /// <summary>
        /// Panel name and circuit number are compared as strings, so circuit "10" sorts before "2".
        /// </summary>
        private static IEnumerable<T> ElectricalSystemsSorted<T>(IEnumerable<T> items, Func<T, ElectricalSystem> selector)
        {
            return items.Select(x => new { Item = x, System = selector(x) })
                .OrderBy(x => x.System.PanelName)
                .ThenBy(x => x.System.CircuitNumber)
                .Select(x => x.Item);
        }

        private static IEnumerable<FamilyInstance> ConnectedElements(
            MEPSystem origin, Func<Connector, Connector, bool> condition = null)
        {
            if (condition == null)
                condition =
                    (cHost, cEnd) =>
                    cHost.ConnectorType == ConnectorType.Reference
                    && (cEnd.ConnectorType == ConnectorType.Reference || cEnd.ConnectorType == ConnectorType.End);

            Func<Element, MEPSystem, bool> isNotBaseComponent =
                (component, inSystem) =>
                inSystem.BaseEquipment == null ||
                !EqualityComparer<string>.Default.Equals(component.UniqueId, inSystem.BaseEquipment.UniqueId);

            return origin.ConnectorManager.Connectors.OfType<Connector>().SelectMany(
                cHost =>
                cHost.AllRefs.OfType<Connector>()
                    .Where(cEnd => condition(cHost, cEnd))
                    .Select(cEnd => cEnd.Owner)).Where(comp => isNotBaseComponent(comp, origin))
                .OfType<FamilyInstance>();
        }
    }
}
