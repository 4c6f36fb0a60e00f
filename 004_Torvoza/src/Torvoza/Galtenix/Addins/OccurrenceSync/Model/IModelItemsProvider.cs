/*
 * Supplies model items of one covariant type and takes no arguments.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IModelItemsProvider<out TExternalItem>
    {
        IEnumerable<TExternalItem> GetModelItems();
    }
}
