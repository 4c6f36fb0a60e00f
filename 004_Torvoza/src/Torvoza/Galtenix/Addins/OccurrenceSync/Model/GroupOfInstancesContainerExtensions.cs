/*
 * Returns the external instances whose explicit link points to the given galteNix item, matched
 * with Equals, so one item may give several instances or none.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public static class GroupOfInstancesContainerExtensions
    {
        public static IEnumerable<TExternalInstance> GetLinkedTo<TExternalInstance, TDbItem>(
            this IGroupOfInstancesRead<TExternalInstance, TDbItem> matchedInstances, TDbItem itemInGaltenix)
        {
            return
                matchedInstances.LinkedExplicitly.Where(link => link.Value.Equals(itemInGaltenix))
                    .Select(link => link.Key);
        }
    }
}
