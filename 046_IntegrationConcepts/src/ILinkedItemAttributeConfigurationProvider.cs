/*
 * Picks the attribute configuration for a linked item and can clear the cached default
 * configuration for an entity type.
 */
using System;
using Integration.Concepts.Model;
using Infrastructure.ORM;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Syncing;

namespace Integration.Concepts
{
    public interface ILinkedItemAttributeConfigurationProvider
    {
        IAttributeConfiguration GetAttributeConfigurationForItem(ILinkedItem<IExternalItem, IParametricItem> linkedItem);

        void ClearCachedDefaultConfigIfSet(Type entityType);
    }
}
