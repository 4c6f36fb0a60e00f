/*
 * Turns the user's chosen base-component groups into an import hierarchy, matched against a flat
 * list of linked instance occurrences. Each group yields one entry: an optional base component to
 * import, plus the systems that resolve to exactly one link, each with its member components. A
 * member component is kept only when it also matches exactly one flat link. The base component is
 * attached to each system, and each system to its components, so the later request generation sees
 * those relations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtenix.Components;
using Infrastructure.Framework.Concepts;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Loading.Modelled;
using Integration.Components.Matching;
using Integration.Import.Services;
using Integration.Import.InitialState;
using Desktop.Common.Registry;

namespace AddIns.Revit.Import.Instances.ContextSystem {
    // The enclosing AddIns holds 027's planned occurrence types of the same names.
    using IAmPlannedOccurrence = Integration.Import.IAmPlannedOccurrence;


    public class MatchedHierarchyBuilder {
        private readonly OccurrencesManager occurrenceManager;
        private readonly PlannedSystemsManager plannedSystemManager;
        private readonly ILinkedSystemsProvider systemLinksProvider;
        private readonly IModelledInstancesLoader<IModelledInstanceContainer> modelledInstancesLoader;

        public MatchedHierarchyBuilder(
            OccurrencesManager occurrenceManager,
            PlannedSystemsManager plannedSystemManager,
            ILinkedSystemsProvider systemLinksProvider,
            IModelledInstancesLoader<IModelledInstanceContainer> modelledInstancesLoader
        ) {
            this.occurrenceManager = occurrenceManager;
            this.plannedSystemManager = plannedSystemManager;
            this.systemLinksProvider = systemLinksProvider;
            this.modelledInstancesLoader = modelledInstancesLoader;
        }

        /// <summary>
        /// Returns one entry per input group, in input order, even when nothing in the group
        /// matched.
        /// </summary>
        public IEnumerable<Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>> MergeToFlatInstanceMatch(
            IEnumerable<ModelledSystemGroupWithBaseComponentWithClassification> baseEqmnt,
            IEnumerable<LinkedInstanceOccurrence> flatListItems
        ) {
            baseEqmnt = baseEqmnt.EnumeratedAndVerified(nameof(baseEqmnt));
            // flatListItems is searched once per base component and once per system member below.
            flatListItems = flatListItems.EnumeratedAndVerified(nameof(flatListItems));
            var resultMatchedFlat = new List<Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>>();

            foreach (var baseComponent in baseEqmnt) {
                // This is the default when the base does not match: Nothing plus an empty system
                // list. It is replaced only on a unique match.
                var matchedHierarchy = Tuple.Create(
                    Maybe<ComponentToImport>.Nothing,
                    new List<Tuple<SystemToImport, List<ComponentToImport>>>()
                );

                // The planned base is tried first; when it exists but has no unique link, the
                // modelled base is not tried at all.
                if (baseComponent.PlannedBaseComponent.HasValue) {
                    var planedOccurrenceLinksCount = flatListItems
                        .Where(link => baseComponent.PlannedBaseComponent.Value.Id.Equals(link.Planned.Occurrence.Id))
                        .ToList();
                    // Zero links, or several links sharing the Id, leave the base as Nothing.
                    if (planedOccurrenceLinksCount.Count == 1) {
                        var baseCmpToImport = new ComponentToImport(
                            planedOccurrenceLinksCount,
                            occurrenceManager,
                            plannedSystemManager
                        );

                        matchedHierarchy = Tuple.Create(
                            Maybe.AThing(baseCmpToImport),
                            new List<Tuple<SystemToImport, List<ComponentToImport>>>()
                        );
                    }
                }
                else if (baseComponent.ModelledBaseComponent.HasValue) {
                    // The modelled base matches on its UniqueId against the modelled instance Id
                    // read as a string.
                    var modelledOccurrenceLinksCount = flatListItems
                        .Where(link => baseComponent.ModelledBaseComponent.Value.UniqueId.Equals((string)link.Modelled.Instance.Id))
                        .ToList();
                    if (modelledOccurrenceLinksCount.Count == 1) {
                        var baseCmpToImport = new ComponentToImport(
                            modelledOccurrenceLinksCount,
                            occurrenceManager,
                            plannedSystemManager
                        );

                        matchedHierarchy = Tuple.Create(
                            Maybe.AThing(baseCmpToImport),
                            new List<Tuple<SystemToImport, List<ComponentToImport>>>()
                        );
                    }
                }

                // The tuple is added before its systems are filled; because Item2 is the same list
                // object, later additions still appear in the result.
                resultMatchedFlat.Add(matchedHierarchy);

                foreach (var system in baseComponent.ModelledSystems) {
                    // Links are looked up one system at a time, keyed by that system's UniqueId.
                    var systemLinks = systemLinksProvider.GetSystemLinks(new[] { system.UniqueId })
                        .Select(
                            link => new LinkedSystem {
                                Modelled = link.Modelled,
                                Planned = link.Planned
                            }
                        )
                        .ToList();

                    // A system with no link or with several links is dropped, together with all of
                    // its components.
                    if (systemLinks.Count == 1) {
                        var systemToImport = new SystemToImport(systemLinks.First(), plannedSystemManager);

                        // Each With call's result is assigned back, so the base equipment and the
                        // classification are both carried into the system's final value.
                        if (matchedHierarchy.Item1.HasValue) {
                            systemToImport = systemToImport.WithBaseEquipment(matchedHierarchy.Item1.Value);
                        }
                        if (baseComponent.ClassificationEntry.HasValue) {
                            systemToImport = systemToImport.WithClassification(baseComponent.ClassificationEntry.Value);
                        }
                        var systemWithComponents = Tuple.Create(
                            systemToImport,
                            new List<ComponentToImport>()
                        );
                        // This is added before its components are filled; the same list reference
                        // collects them afterwards.
                        matchedHierarchy.Item2.Add(systemWithComponents);

                        // When the registry setting is on (it defaults to true), the system's
                        // Components are replaced on the input object by the members loaded from
                        // the model; otherwise the existing Components are used.
                        if (Registry.ReadBooleanDefaultTrue(Registry.Key.ImportSystemTraverseConnectors)) {
                            // Each loaded container is cast to ModelledInstanceContainer to reach
                            // its Revit element.
                            system.Components = modelledInstancesLoader.GetFromSystem(system.UniqueId)
                                .Select(x => new ComponentInModel(((ModelledInstanceContainer)x).Native.RevitElement))
                                .ToList();
                        }

                        // This leaves out the base component so it is not imported again as a
                        // system member. When there is no modelled base, the fallback false keeps
                        // every component.
                        var toAdd = system.Components
                            .Where(
                                c => !baseComponent.ModelledBaseComponent.Take(x => string.Equals(x.UniqueId, c.UniqueId)).Else(() => false)
                            );

                        foreach (var c in toAdd) {
                            var linkedOccurrences = flatListItems
                                .Where(link => c.UniqueId.Equals((string)link.Modelled.Instance.Id))
                                .ToList();

                            // Same uniqueness rule as the base: exactly one flat link, or the
                            // component is skipped.
                            if (linkedOccurrences.Count == 1) {
                                var importComponent = new ComponentToImport(
                                    linkedOccurrences,
                                    occurrenceManager,
                                    plannedSystemManager
                                );

                                // Membership points to the system value that already carries its
                                // base equipment and classification.
                                importComponent = importComponent.WithSystemMembership(systemWithComponents.Item1);

                                systemWithComponents.Item2.Add(importComponent);
                            }
                        }

                    }
                }
            }
            return resultMatchedFlat;
        }
    }
}
