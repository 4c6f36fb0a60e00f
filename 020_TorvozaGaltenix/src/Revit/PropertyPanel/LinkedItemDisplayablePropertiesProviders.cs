/*
 * Chooses the displayable-properties provider for a linked item and resolves it from the
 * container. The Galtenix item's runtime type is checked against the cases in order, and the first
 * match wins. A null Galtenix item, or a type that no case matches, ends in an ArgumentException.
 */
using System;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Domain;
using Infrastructure.Framework.Execution;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
	public class LinkedItemDisplayablePropertiesProviders : ILinkedItemDisplayablePropertiesProviders
	{
		private readonly IContainer container;

		public LinkedItemDisplayablePropertiesProviders(IContainer container)
		{
			this.container = container;
		}

		public ILinkedItemDisplayablePropertiesProvider Get(
			ILinkedItem<IExternalItem, IParametricItem> linkedItem)
		{
			var galtenixItem = linkedItem.GaltenixItem;
			if (galtenixItem != null)
			{
				switch (galtenixItem)
				{
					case Room _:
						return container.Get<RevitRoomDisplayablePropertiesProvider>();

					case RoomTemplate _:
						return container.Get<RevitRoomTemplateDisplayablePropertiesProvider>();

					case RoomLevel _:
						return container.Get<RevitRoomLevelDisplayablePropertiesProvider>();

					// This guarded case must stay above the plain Article case. An Article whose
					// external element is a RevitInstance gets the unlinked-occurrence provider.
					// Any other Article, such as one paired with a RevitElementType, falls through
					// to the article provider.
					case Article _ when linkedItem.ExternalElement is RevitInstance:
						return container.Get<RevitUnLinkedOccurrenceDisplayablePropertiesProvider>();

					case Article _:
						return container.Get<RevitArticleDisplayablePropertiesProvider>();

					case Occurrence _:
						return container.Get<RevitOccurrenceDisplayablePropertiesProvider>();

					case Domain.System _:
						return container.Get<RevitSystemDisplayablePropertiesProvider>();
				}
			}

			// Reached both when the Galtenix item is null and when no case matched.
			throw new ArgumentException();
		}
	}
}
