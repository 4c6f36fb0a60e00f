/*
 * Turns Revit selections of instances, element types, spatial elements and systems into
 * ExternalSelection collections, pairing Revit items with their linked Galtenix items where a
 * lookup finds one. Services are held as Lazy values, created on first access of Value, or as
 * factories called on each system selection. Spatial and system selections share one generic
 * mapper that runs a per-element lookup delegate. The mapper requires all found items to have one
 * runtime type and otherwise falls back to plain Revit items. Instance and element-type selections
 * instead link against an article looked up from the element type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Domain;
using Infrastructure.Extensions;
using Integration.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using AddIns.Frontend.WPF;
using AddIns.Revit.Import.Instances.ContextSystem;
using Integration.Components;
using Integration.Components.Loading.Planned;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Article = Domain.Article;
using Occurrence = Domain.Occurrence;

namespace Torvoza.Galtenix.Revit
{
    public class SelectionBuilder : ISelectionBuilder
    {
        private readonly Lazy<IExternalSelectionFactory> selectionFactory;
        private readonly Lazy<LinkInstancesServiceFacade> occurrenceLinkService;
        private readonly Lazy<GetLinkedOccurrenceService> getLinkedOccurrenceService;
        /// <summary>
        /// Invoked once per CreateSystemSelection call, so each call works with a fresh repository.
        /// </summary>
        private readonly Func<IPlannedSystemsRepository<PlannedSystemContainer>> systemFinderLocatorFactory;
        /// <summary>
        /// Invoked once per CreateSystemSelection call, alongside the repository factory.
        /// </summary>
        private readonly Func<ILinkedSystemsProvider> systemLinkerFactory;

        public SelectionBuilder(Func<ILinkedSystemsProvider> systemLinkerFactory, Func<IPlannedSystemsRepository<PlannedSystemContainer>> systemFinderLocatorFactory, 
            Lazy<IExternalSelectionFactory> selectionFactory, Lazy<LinkInstancesServiceFacade> occurrenceLinkService, Lazy<GetLinkedOccurrenceService> getLinkedOccurrenceService)
        {
            this.systemLinkerFactory = systemLinkerFactory;
            this.systemFinderLocatorFactory = systemFinderLocatorFactory;
            this.selectionFactory = selectionFactory;
            this.occurrenceLinkService = occurrenceLinkService;
            this.getLinkedOccurrenceService = getLinkedOccurrenceService;
        }

        /// <summary>
        /// Returns one selection at most, and only when every instance has the same element type.
        /// The instances are linked to the article of that type, or to the single occurrence linked
        /// to the first instance.
        /// </summary>
        public IReadOnlyCollection<ExternalSelection> CreateInstanceSelection(IRevitCommandData data, IEnumerable<RevitInstance> instances)
        {
            // Reassigns the parameter so the later Empty, Select and First calls all read what
            // AsList returned rather than the caller's sequence.
            instances = instances.AsList();

            if (instances.Empty())
            {
                return ReadOnlyList.Empty<ExternalSelection>();
            }
            // Distinct collapses repeated types. For example, five instances of two types give a
            // count of 2 and an empty result.
            var elementTypes = instances.Select(sel => sel.ElementType).Distinct().AsList();

            if (elementTypes.Count != 1)
            {
                return ReadOnlyList.Empty<ExternalSelection>();
            }

            var elementType = elementTypes.Single();
            var article = this.occurrenceLinkService.Value.GetArticle(data, elementType);
            // The element type is cast to IExternalItem, which throws if it does not implement it.
            // The result is passed as the second argument to Create on both paths below.
            var linkedArticle = LinkedItemBase.Create<IExternalItem, IParametricItem>((IExternalItem)elementType, article);
            // Only the first instance is used to find linked occurrences, even when several
            // instances are selected.
            IEnumerable<Occurrence> linkedOccurrence = this.getLinkedOccurrenceService.Value.GetLinkedOccurrence(instances.First(), data);

            // A null result, no occurrence, or more than one occurrence all fall back to linking
            // the whole instance list to the article.
            if (linkedOccurrence == null || linkedOccurrence.Empty() || linkedOccurrence.Count() > 1)
            {
                var typeBasedSelection = LinkedItemBase.Create<IExternalItem, DbParametricItem>(instances, article);
                return new List<ExternalSelection>(new[]{ this.selectionFactory.Value.Create((ILinkedItem<IExternalItem, IParametricItem>)typeBasedSelection, linkedArticle) });
            }

            if (linkedOccurrence.Count() == 1)
            {
                // Pairs only the first instance with the single occurrence; any other selected
                // instances are not part of this linked item.
                var typeBasedSelection = LinkedItemBase.Create<RevitInstance, Occurrence>(instances.First(), linkedOccurrence.First());
                return new List<ExternalSelection>(new[] { this.selectionFactory.Value.Create((ILinkedItem<IExternalItem, IParametricItem>)typeBasedSelection, linkedArticle) });
            }

            return ReadOnlyList.Empty<ExternalSelection>();
        }

        /// <summary>
        /// Builds a linked selection only for exactly one element type whose article is found. Zero
        /// or several types, or a missing article, go to the factory with the raw element types.
        /// </summary>
        public IReadOnlyCollection<ExternalSelection> CreateElementTypeSelection(IRevitCommandData data, IEnumerable<RevitElementType> elementTypes)
        {
            // Cast throws if any RevitElement is not an ElementType. The input sequence is
            // enumerated here and again in the fallback.
            var revitElementTypes = elementTypes.Select(x => x.RevitElement).Cast<ElementType>().ToList();

            if (revitElementTypes.Count == 1)
            {
                // The ElementType is wrapped in a new RevitElementType both here and for the
                // linked item below, rather than reusing the passed item.
                var article = this.occurrenceLinkService.Value.GetArticle(data, new RevitElementType(revitElementTypes.First()));
                if (article != null)
                {
                    var linkedElementItem = new LinkedItemBase<RevitElementType, Article>()
                    {
                        GaltenixItem = article,
                        ExternalElement = new RevitElementType(revitElementTypes.First())
                    };

                    return new List<ExternalSelection>(new[] { this.selectionFactory.Value.Create((ILinkedItem<IExternalItem, IParametricItem>)linkedElementItem) });
                }
            }

            return this.selectionFactory.Value.Create(elementTypes);
        }

        /// <summary>
        /// Each spatial element is looked up through GetLinkedPrisatraItem with the command data,
        /// and the mapper does the rest.
        /// </summary>
        public IReadOnlyCollection<ExternalSelection> CreateSpatialElementSelection(IRevitCommandData data, IEnumerable<RevitSpatialElement> spatialElements)
        {
            IReadOnlyCollection<ExternalSelection> result =
                this.MapRevitSelectionToLinkedItemSelection((ReadOnlyList.AsReadOnly(spatialElements)),
                    revitThing => revitThing.RevitElement.GetLinkedPrisatraItem(data));
            return result;
        }

        public IReadOnlyCollection<ExternalSelection> CreateSystemSelection(IRevitCommandData data, IEnumerable<RevitSystem> systemElements)
        {
            // Runs before the linker and repository are created and queried for the selected
            // systems.
            Scenarios.StartNewSystemComponentsScenario(data, null);

            // Both objects are created once and captured by the lookup lambda for every selected
            // system.
            var syncer = this.systemLinkerFactory();
            var systemFinder = this.systemFinderLocatorFactory();

            IReadOnlyCollection<ExternalSelection> result =
                this.MapRevitSelectionToLinkedItemSelection((ReadOnlyList.AsReadOnly(systemElements)),
                    revitThing =>
                    {
                        // Looks up links by the element's UniqueId and takes Planned from the
                        // first link, or null when there is no link.
                        var planned =
                            syncer.GetSystemLinks(new[] { revitThing.UniqueId })
                                .FirstOrDefault()?.Planned;

                        // Only a planned system with a non-null, non-empty Id is loaded from the
                        // repository. Otherwise the default value is returned, which the mapper's
                        // null check drops.
                        return (planned != null && planned.Id != null && !planned.Id.IsEmpty())
                            ? systemFinder.GetByID(planned.Id).Native
                            : default(Domain.System);
                    });
            return result;
        }
        /// <summary>
        /// Runs the lookup for each element in order and keeps only elements whose item is
        /// non-null. For example, three elements where the first and third yield items of one type
        /// give a selection of two linked items. If a later item's runtime type differs from the
        /// first, an empty selection is returned at once.
        /// </summary>
        private IReadOnlyCollection<ExternalSelection> MapRevitSelectionToLinkedItemSelection<TRevitElement, TGaltenixClass>(IReadOnlyCollection<TRevitElement> newRevitSelection,
            Func<TRevitElement, TGaltenixClass> findLinkedItem)
            where TRevitElement : IRevitExternalItem
            where TGaltenixClass : DbParametricItem
        {
            // Holds the runtime type of the first item found and stays null until one is found.
            Type galtenixItemType = null;
            var linkedItems = new List<ILinkedItem<IExternalItem, IParametricItem>>();
            foreach (var newRevitItem in newRevitSelection)
            {
                var newGaltenixItem = findLinkedItem(newRevitItem);
                if (newGaltenixItem != null)
                {
                    // GetType gives the runtime type, so two different subclasses of
                    // DbParametricItem count as a mismatch.
                    var newType = newGaltenixItem.GetType();
                    if (galtenixItemType == null)
                    {
                        galtenixItemType = newType;
                    }
                    else if (galtenixItemType != newType) //Die Elemente sollten vom selben Typ sein, ansonsten erzeuge eine Leerselektion
                    {
                        return ReadOnlyList.AsReadOnly(Enumerable.Empty<ExternalSelection>());
                    }
                    var linkedItem = new LinkedItemBase<IExternalItem, IParametricItem>()
                    {
                        GaltenixItem = newGaltenixItem,
                        ExternalElement = newRevitItem
                    };
                    linkedItems.Add(linkedItem);
                }
            }

            // Non-null exactly when at least one element yielded an item.
            if (galtenixItemType != null) //Beachte: System.Type ist ein Reference Type. Gibt es kein gültiges Galtenix Item, ist galtenixItemType null
            {
                return ReadOnlyList.AsReadOnly(this.selectionFactory.Value.Create(linkedItems));
            }

            //Keine Galtenix Items für die Selektion gefunden, also erstelle eine Selektion aus den reinen Revit items
            return ReadOnlyList.AsReadOnly(this.selectionFactory.Value.Create(newRevitSelection.Cast<IExternalItem>()));
        }
    }
}
