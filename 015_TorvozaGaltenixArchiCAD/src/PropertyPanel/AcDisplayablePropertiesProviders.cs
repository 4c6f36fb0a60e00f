/*
 * Picks the displayable-properties provider for a linked item from the type of its galteNix item
 * and, for articles, from the type of its ArchiCAD element. Each of the four providers is built by
 * its injection factory on the first request for that kind. The provider is then kept in a field,
 * so later requests of the same kind on this instance get the same object. Items that match no
 * rule raise an ArgumentException instead of returning null.
 */
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Frontend.Infrastructure;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;
using System;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel {
    /// <summary>
    /// In charge of giving the Property Panel a set of Provider Candidates.
    /// </summary>
    class AcDisplayablePropertiesProviders : ILinkedItemDisplayablePropertiesProviders {
        private readonly IInjectionFactory<AcLinkedRoomDisplayablePropertiesProvider> linkedRoomInjectionFactory;
        private readonly IInjectionFactory<AcLinkedOccurrenceDisplayablePropertiesProvider> linkedOccurrenceInjectionFactory;
        private readonly IInjectionFactory<AcUnlinkedOccurrenceDisplayablePropertiesProvider> unlinkedOccurrenceInjectionFactory;
        private readonly IInjectionFactory<AcLinkedArticleDisplayablePropertiesProvider> linkedArticleInjectionFactory;

        private AcLinkedArticleDisplayablePropertiesProvider linkedArticleProvider;
        private AcLinkedOccurrenceDisplayablePropertiesProvider linkedOccurrenceProvider;
        private AcUnlinkedOccurrenceDisplayablePropertiesProvider unlinkedOccurrenceProvider;
        private AcLinkedRoomDisplayablePropertiesProvider linkedRoomProvider;

        public AcDisplayablePropertiesProviders(
            IInjectionFactory<AcLinkedRoomDisplayablePropertiesProvider> linkedRoomInjectionFactory,
            IInjectionFactory<AcLinkedOccurrenceDisplayablePropertiesProvider> linkedOccurrenceInjectionFactory,
            IInjectionFactory<AcUnlinkedOccurrenceDisplayablePropertiesProvider> unlinkedOccurrenceInjectionFactory,
            IInjectionFactory<AcLinkedArticleDisplayablePropertiesProvider> linkedArticleInjectionFactory
            ) {
            this.linkedRoomInjectionFactory = linkedRoomInjectionFactory;
            this.linkedOccurrenceInjectionFactory = linkedOccurrenceInjectionFactory;
            this.unlinkedOccurrenceInjectionFactory = unlinkedOccurrenceInjectionFactory;
            this.linkedArticleInjectionFactory = linkedArticleInjectionFactory;
        }
        /// <summary>
        /// Rooms and occurrences are routed by galteNix type alone, whatever their external element
        /// is. An article is routed by its external element: an ACObjectItem gets the
        /// unlinked-occurrence provider and an ACFavoriteItem gets the linked-article provider.
        /// </summary>
        public ILinkedItemDisplayablePropertiesProvider Get(ILinkedItem<IExternalItem, IParametricItem> linkedItem) {
            switch (linkedItem.GaltenixItem) {
                case Room _:
                    // The null-coalescing assignment creates the provider only when the field is
                    // still null, so the factory runs at most once per kind while creation
                    // succeeds.
                    return linkedRoomProvider ?? 
                        (linkedRoomProvider = linkedRoomInjectionFactory.Create());
                case Occurrence _: {
                    return linkedOccurrenceProvider ?? 
                        (linkedOccurrenceProvider = linkedOccurrenceInjectionFactory.Create());
                }
                case Article _: {
                    if (linkedItem.ExternalElement is ACObjectItem) {
                        return unlinkedOccurrenceProvider ?? 
                            (unlinkedOccurrenceProvider = unlinkedOccurrenceInjectionFactory.Create());
                    } else {
                        if (linkedItem.ExternalElement is ACFavoriteItem)
                            return linkedArticleProvider ?? 
                                (linkedArticleProvider = linkedArticleInjectionFactory.Create());
                    }

                    // An article whose external element is neither of the two handled types leaves
                    // the switch and reaches the exception below.
                    break;
                }
            }

            // Reached for any galteNix item type other than Room, Occurrence or Article, including
            // a null GaltenixItem, since type patterns never match null.
            throw new ArgumentException();
        }
    }
}
