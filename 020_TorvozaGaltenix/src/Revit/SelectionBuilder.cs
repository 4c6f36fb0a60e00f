/*
 * Turns Revit selections of instances, element types, spatial elements and systems into
 * ExternalSelection collections, pairing Revit items with linked database items where a link can
 * be found. Each public method finds the linked item in its own way: an article lookup, a linked
 * occurrence lookup, a spatial link lookup, or a system link followed by a repository fetch. Each
 * method then passes the result to the lazily created selection factory. Spatial and system
 * selections share MapRevitSelectionToLinkedItemSelection, which falls back to an unlinked
 * selection when nothing is linked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Domain;
using Infrastructure.Extensions;
using Integration.Components;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using AddIns.Revit.Import.Instances.ContextSystem;
using Autodesk.Revit.DB;
using Infrastructure;
using Infrastructure.Framework.Concepts;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using System.Diagnostics.CodeAnalysis;

namespace Torvoza.Galtenix.Revit
{
    public class SelectionBuilder : ISelectionBuilder
    {
        /// <summary>
        /// Lazy services are only created on the first use of Value, so building this object does
        /// not build them.
        /// </summary>
        private readonly Lazy<IExternalSelectionFactory> selectionFactory;
        private readonly Lazy<LinkInstancesServiceFacade> occurrenceLinkService;
        private readonly Lazy<GetLinkedOccurrenceService> getLinkedOccurrenceService;
        /// <summary>
        /// Both factories are invoked once per CreateSystemSelection call, so each system selection
        /// gets its own linker and repository.
        /// </summary>
        private readonly Func<IPlannedSystemsRepository<PlannedSystemContainer>> systemFinderLocatorFactory;
        private readonly Func<ILinkedSystemsProvider> systemLinkerFactory;

        public SelectionBuilder(Func<ILinkedSystemsProvider> systemLinkerFactory, Func<IPlannedSystemsRepository<PlannedSystemContainer>> systemFinderLocatorFactory, Lazy<IExternalSelectionFactory> selectionFactory, Lazy<LinkInstancesServiceFacade> occurrenceLinkService, Lazy<GetLinkedOccurrenceService> getLinkedOccurrenceService)
        {
            this.systemLinkerFactory = systemLinkerFactory;
            this.systemFinderLocatorFactory = systemFinderLocatorFactory;
            this.selectionFactory = selectionFactory;
            this.occurrenceLinkService = occurrenceLinkService;
            this.getLinkedOccurrenceService = getLinkedOccurrenceService;
        }

        public IReadOnlyCollection<ExternalSelection> CreateInstanceSelection(IRevitCommandData data, IEnumerable<RevitInstance> instances)
        {
            // The sequence is enumerated several times below (Empty, Select, First), so it is
            // turned into a list once here.
            instances = instances.AsList();
            if (instances.Empty()) return ReadOnlyList.Empty<ExternalSelection>();

            // Instances must have only one element type
            var types = instances.Select(sel => sel.ElementType).Distinct().AsList();
            // Since the list is non-empty, this only triggers for mixed types; for example, three
            // instances spanning two element types yield an empty result.
            if (types.Count != 1) return ReadOnlyList.Empty<ExternalSelection>();

            var type = types.Single();
            var article = this.occurrenceLinkService.Value.GetArticle(data, (ElementType)type.RevitElement);

            var elementTypeSelection = LinkedItemBase.Create<IExternalItem, IParametricItem>(type, article);

            // The linked occurrence is looked up for the first instance only.
            var occurrences = getLinkedOccurrenceService.Value.GetLinkedOccurrence(instances.First(), data);
            // With no occurrence, or with more than one, every instance is paired with the type's
            // article instead of with an occurrence.
            if (occurrences == null || occurrences.Empty() || occurrences.Count() > 1)
            {
                var instanceSelection = LinkedItemBase.Create<IExternalItem, DbParametricItem>(instances, article);
                return new List<ExternalSelection> { this.selectionFactory.Value.Create(instanceSelection, elementTypeSelection) };
            }

            // With exactly one occurrence, only the first instance is linked to it; any further
            // instances in the list are not part of this link.
            if (occurrences.Count() == 1)
            {
                var link = LinkedItemBase.Create(instances.First(), occurrences.First());
                return new List<ExternalSelection> { this.selectionFactory.Value.Create(link, elementTypeSelection) };
            }

            return ReadOnlyList.Empty<ExternalSelection>();
        }

        public IReadOnlyCollection<ExternalSelection> CreateElementTypeSelection(IRevitCommandData data, IEnumerable<RevitElementType> elementTypes)
        {
            // Cast throws if any RevitElement is not an ElementType.
            var revitElementTypes = elementTypes.Select(x => x.RevitElement).Cast<ElementType>().ToList();
            // The article link is built only for a single type with a found article; two types, or
            // a missing article, fall through to the unlinked selection below.
            if (revitElementTypes.Count == 1)
            {
                var article = this.occurrenceLinkService.Value.GetArticle(data, revitElementTypes.First());
                if (article != null)
                {
                    var link = new LinkedItemBase<RevitElementType, Article>() { GaltenixItem = article, ExternalElement = new RevitElementType(revitElementTypes.First()) };
                    return new List<ExternalSelection> { this.selectionFactory.Value.Create(link) };
                }
            }

            return this.selectionFactory.Value.Create(elementTypes);
        }

        public IReadOnlyCollection<ExternalSelection> CreateSpatialElementSelection(IRevitCommandData data, IEnumerable<RevitSpatialElement> spatialElements)
        {
            return this.MapRevitSelectionToLinkedItemSelection(ReadOnlyList.AsReadOnly(spatialElements), revitThing =>
                {
                    // A null result marks the element as unlinked for the mapper.
                    return revitThing.RevitElement.GetLinkedPrisatraItem(data);
                });

        }

        public IReadOnlyCollection<ExternalSelection> CreateSystemSelection(IRevitCommandData data, IEnumerable<RevitSystem> systemElements)
        {
            Scenarios.StartNewSystemComponentsScenario(data);

            var syncer = this.systemLinkerFactory();
            var systemFinder = this.systemFinderLocatorFactory();

            return this.MapRevitSelectionToLinkedItemSelection(ReadOnlyList.AsReadOnly(systemElements), revitThing =>
                {
                    // Links are queried one UniqueId at a time, and only the first link's planned
                    // system is used.
                    var links = syncer.GetSystemLinks(new[] { revitThing.UniqueId });
                    var plannedSystem = links.FirstOrDefault()?.Planned;

                    // A planned system without an Id, or with an empty one, counts as unlinked.
                    if (plannedSystem != null && plannedSystem.Id != null && !plannedSystem.Id.IsEmpty())
                    {
                        var dbSystem = systemFinder.GetByID(plannedSystem.Id);
                        return dbSystem.Native;
                    }

                    return null;
                });
        }

        /// <summary>
        /// Pairs each element with the item returned by findLinkedItem, skipping elements for which
        /// it returns null.
        /// </summary>
        private IReadOnlyCollection<ExternalSelection> MapRevitSelectionToLinkedItemSelection<TRevitElement, TGaltenixClass>(IReadOnlyCollection<TRevitElement> newRevitSelection, Func<TRevitElement, TGaltenixClass> findLinkedItem)
            where TRevitElement : IRevitExternalItem where TGaltenixClass : DbParametricItem
        {
            // parameters
            Type elementType = null;

            // collect separatelly
            var prisatraItems = new List<ILinkedItem<IExternalItem, IParametricItem>>();

            foreach (var item in newRevitSelection)
            {
                var foundItem = findLinkedItem(item);
                if (foundItem == null) continue;

                var itemType = foundItem.GetType();
                // The first linked item's runtime type becomes the required type; one later item
                // of a different type empties the whole result, even if other items matched.
                if (elementType == null) elementType = itemType;
                else if (elementType != itemType) return ReadOnlyList.AsReadOnly(Enumerable.Empty<ExternalSelection>());

                var result = new LinkedItemBase<IExternalItem, IParametricItem>()
                {
                    GaltenixItem = foundItem,
                    ExternalElement = item
                };

                prisatraItems.Add(result);
            }

            // When at least one element is linked, only the linked pairs are selected; for
            // example, three elements with two links give a selection of two pairs.
            if (elementType != null) return ReadOnlyList.AsReadOnly(this.selectionFactory.Value.Create(prisatraItems));
            // When no element is linked, including empty input, all elements are passed unlinked.
            return ReadOnlyList.AsReadOnly(this.selectionFactory.Value.Create(newRevitSelection.Cast<IExternalItem>()));
        }
    }
}
