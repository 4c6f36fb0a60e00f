/*
 * Returns the model items of a given container; covariant in the item type and contravariant in
 * the container type.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IDependentModelItemsProvider<out TExternalItem, in TExternalItemContainer>
    {
        IEnumerable<TExternalItem> GetModelItems(TExternalItemContainer container);
    }
}
