/*
 * Builds a three-level import hierarchy from elements picked in the model: an optional base
 * equipment component, the systems chosen under it, and each system's member components. Model
 * elements are paired with linked occurrences and linked systems by their UniqueId. A component or
 * system joins the result only when exactly one link matches it. Entries appear in input order,
 * one per input tuple, even when no equipment was matched.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem
{
    using System;
    using Integration.Components;
    using Integration.Components.Matching;
    using Integration.Import.InitialState;
    using Integration.Import.Services;
    using Infrastructure.Framework.Concepts;
    using Infrastructure.Syntax;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;

    /// <summary>
    /// Holds the occurrence and planned-system managers, which are passed on to every
    /// ComponentToImport and SystemToImport it creates, plus the provider used to look up links for
    /// systems.
    /// </summary>
    public class MatchedHierarchyBuilder
    {
        private readonly OccurrencesManager occurrenceManager;
        private readonly PlannedSystemsManager plannedSystemManager;
        private readonly ILinkedSystemsProvider systemLinksProvider;

        public MatchedHierarchyBuilder(
                        OccurrencesManager occurrenceManager, 
                        PlannedSystemsManager plannedSystemManager,
                        ILinkedSystemsProvider systemLinksProvider)
        {
            this.occurrenceManager = occurrenceManager;
            this.plannedSystemManager = plannedSystemManager;
            this.systemLinksProvider = systemLinksProvider;
        }

        public IEnumerable<Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>> MergeToFlatInstanceMatch(
                                                                   IEnumerable<Tuple<Maybe<IAmInModelComponent>, Maybe<ClassificationEntry>, List<IAmInModelSystem>>> baseEqmnt,
                                                                   IEnumerable<LinkedInstanceOccurrence> flatListItems)
        {
            baseEqmnt = baseEqmnt.EnumeratedAndVerified("baseEqmnt");
            flatListItems = flatListItems.EnumeratedAndVerified("flatListItems");

            var modelledVsPlannedHierarchy = new List<Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>>();

            foreach (var baseEq in baseEqmnt)
            {
                // Defaults to no equipment and an empty system list, so an entry is still produced
                // when the equipment is absent or cannot be matched.
                Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>> currentModelEqWithSystems
                                        = Tuple.Create<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>(
                                                    Maybe<ComponentToImport>.Nothing,
                                                    new List<Tuple<SystemToImport, List<ComponentToImport>>>());
                if (baseEq.Item1.HasValue)
                {
                    var eqLinks =
                                    flatListItems.Where(link => baseEq.Item1.Value.UniqueId.Equals(link.Modelled.Instance.Id.As<string>())).ToList();

                    // Zero or several matching occurrences leave the equipment as Nothing; only an
                    // unambiguous single match is imported.
                    if (eqLinks.Count == 1)
                    {
                        var cmpElement = new ComponentToImport(eqLinks, occurrenceManager, plannedSystemManager);
                        currentModelEqWithSystems = Tuple.Create<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>(
                                                        Maybe.AThing<ComponentToImport>(cmpElement),
                                                        new List<Tuple<SystemToImport, List<ComponentToImport>>>());
                    }
                }

                // The tuple is added only after any reassignment above, so the list holds the
                // final tuple; systems are added afterwards to its Item2 list, which is the same
                // list object stored here.
                modelledVsPlannedHierarchy.Add(currentModelEqWithSystems);

                foreach (var systemInModel in baseEq.Item3)
                {
                    // Each system is looked up alone by its UniqueId, and each returned link is
                    // copied into a new LinkedSystem carrying its modelled and planned parts.
                    var systemLinks = systemLinksProvider.GetSystemLinks(new[] { systemInModel.UniqueId })
                                               .Select(link => new LinkedSystem
                                               {
                                                   Modelled = link.Modelled, Planned = link.Planned
                                               })
                                               .ToList();

                    // As with equipment, a system with no link or with several links is left out,
                    // together with all of its components.
                    if (systemLinks.Count == 1)
                    {
                        var sysElement = new SystemToImport(systemLinks.First(), plannedSystemManager);

                        // The base equipment is attached only when it was matched above; the
                        // classification from the input tuple is attached separately, whether or
                        // not equipment was found.
                        if (currentModelEqWithSystems.Item1.HasValue)
                            sysElement = sysElement.WithBaseEquipment(currentModelEqWithSystems.Item1.Value);

                        if(baseEq.Item2.HasValue)
                            sysElement = sysElement.WithClassification(baseEq.Item2.Value);

                        Tuple<SystemToImport, List<ComponentToImport>> newSystem
                                    = Tuple.Create<SystemToImport, List<ComponentToImport>>(sysElement, new List<ComponentToImport>());

                        currentModelEqWithSystems.Item2.Add(newSystem);

                        // Components with the same UniqueId as the base equipment are skipped, so
                        // equipment A in a system with members A, B and C yields only B and C
                        // here. With no base equipment the test falls back to false and no
                        // component is skipped. The test uses the model component, so A is skipped
                        // even when its own link was not unique.
                        foreach (var c in systemInModel.Components.Where(c => !baseEq.Item1.Take(x => string.Equals(x.UniqueId, c.UniqueId)).Else(() => false)))
                        {
                            var linkedComponents = flatListItems
                                              .Where(link => c.UniqueId.Equals(link.Modelled.Instance.Id.As<string>()))
                                              .ToList();

                            if (linkedComponents.Count == 1)
                            {
                                var componentToImport = new ComponentToImport(linkedComponents, occurrenceManager, plannedSystemManager);
                                // Each imported member is bound to the system it was found under,
                                // so one model component listed in two systems becomes two
                                // separate ComponentToImport objects.
                                componentToImport = componentToImport.WithSystemMembership(newSystem.Item1);
                                newSystem.Item2.Add(componentToImport);
                            }
                        }
                    }
                }
            }

            return modelledVsPlannedHierarchy;
        }
    }
}
