/*
 * Returns no attribute configuration for any linked item, and clearing a cached default
 * configuration does nothing for any entity type.
 */
using Infrastructure.ORM;
using System;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Galtenix.Client.Bim
{
	public class LinkedItemAttributeConfigurationProvider : ILinkedItemAttributeConfigurationProvider
	{
		public IAttributeConfiguration GetAttributeConfigurationForItem(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
		{
			return null;
		}

		public void ClearCachedDefaultConfigIfSet(Type entityType)
		{
			return;
		}
	}
}
