/*
 * Chooses which property-panel provider shows a linked item, based on the runtime type of its
 * Galtenix-side item and, for articles, on the type of its external element. The chosen provider
 * is resolved from the injected container on each call, so callers get whatever the container
 * hands out for that type.
 */
using System;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Domain;
using Infrastructure.Framework.Execution;
using Integration.Concepts;
using Infrastructure.ORM;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    public class LinkedItemDisplayablePropertiesProviders : ILinkedItemDisplayablePropertiesProviders
    {
        private readonly IContainerGet container;

        public LinkedItemDisplayablePropertiesProviders(IContainerGet container)
        {
            this.container = container;
        }
        
        /// <summary>
        /// Type tests run top to bottom and the first match wins. An Article whose external element
        /// is a RevitInstance gets the unlinked-occurrence provider, and an Article with any other
        /// external element gets the article provider. Any type not matched here throws
        /// ArgumentException.
        /// </summary>
        public ILinkedItemDisplayablePropertiesProvider Get(ILinkedItem<Integration.Concepts.Model.IExternalItem, IParametricItem> linkedItem)
        {
            var galtenixItem = linkedItem.GaltenixItem;
            if (galtenixItem is Room)
                return container.Get<RevitRoomDisplayablePropertiesProvider>();
            if (galtenixItem is RoomTemplate)
                return container.Get<RevitRoomTemplateDisplayablePropertiesProvider>();
            if (galtenixItem is RoomLevel)
                return container.Get<RevitRoomLevelDisplayablePropertiesProvider>();
            if (galtenixItem is Article)
            {
                if (linkedItem.ExternalElement is RevitInstance)
                    return container.Get<RevitUnLinkedOccurrenceDisplayablePropertiesProvider>();
                return container.Get<RevitArticleDisplayablePropertiesProvider>();
            }
            if (galtenixItem is Occurrence)
                return container.Get<RevitOccurrenceDisplayablePropertiesProvider>();
            if (galtenixItem is Domain.System)
                return container.Get<RevitSystemDisplayablePropertiesProvider>();
            throw new ArgumentException();
        }
    }
}
