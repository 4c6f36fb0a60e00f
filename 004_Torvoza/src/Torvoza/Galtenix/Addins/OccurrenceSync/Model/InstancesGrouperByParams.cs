/*
 * Splits external items into groups that ExternalItemEqualityComparer treats as equal over the
 * given attribute definitions, optionally comparing labels too, and gives each group only the
 * explicit links on its own items.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class InstancesGrouperByParams<TExternalInstance, TDbItem> : IInstanceGrouper<TExternalInstance, TDbItem> where TExternalInstance : IExternalItem
    {
        public IEnumerable<GroupOfInstancesContainer<TExternalInstance, TDbItem>> ExtractGroups(
            IEnumerable<TExternalInstance> externalItems,
            IEnumerable<IExternalAttributeDefinition> attributeCells,
            IReadOnlyDictionary<TExternalInstance, TDbItem> linkedExplicitly,
            bool takeLabelIntoAccount = false)
        {
            var attributeCellsArray = attributeCells as IList<IExternalAttributeDefinition> ?? attributeCells.ToList();
            // The result is lazy, so each enumeration builds new mutable containers. Link keys are
            // matched with g.Contains, so for groups [A,B] and [C] a link on B lands only in the
            // first group's dictionary.
            return externalItems
                .GroupBy(i => i, new ExternalItemEqualityComparer<TExternalInstance>(attributeCellsArray, takeLabelIntoAccount))
                .Select(g => new GroupOfInstancesContainer<TExternalInstance, TDbItem>(
                    g,
                    linkedExplicitly.Where(link => g.Contains(link.Key)).ToDictionary(link => link.Key, link => link.Value)));
        }
    }
}
