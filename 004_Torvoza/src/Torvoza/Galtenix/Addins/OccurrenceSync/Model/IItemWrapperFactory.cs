/*
 * Wraps a single external item together with a set of attribute definitions and returns an
 * IItemWrapper typed to the same item.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IItemWrapperFactory<TExternalItem> where TExternalItem : IReadOnlyExternalItem
    {
        IItemWrapper<TExternalItem> WrapItem(TExternalItem item, IEnumerable<IExternalAttributeDefinition> attributes);
    }
}
