/*
 * Groups external items into sets whose members the comparer treats as equal on the given
 * attribute definitions, and optionally on their label. Each group reports a label, a count and
 * attribute values read from its first item. ExtractGroups either groups the items directly, or
 * wraps each item through the factory, groups the wrappers and unwraps their Content back into the
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Concepts.Syncing.OccurrenceSyncing;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class GroupOfItemsByParameters<TExternalInstance> : IGroupOfInstancesByParameters
        where TExternalInstance : IReadOnlyExternalItem
    {
        private readonly IList<TExternalInstance> instances;

        public GroupOfItemsByParameters(IEnumerable<TExternalInstance> instancesInGroup)
        {
            // The incoming sequence is materialised once, so Quantity and the first instance stay
            // fixed even if the source is lazy.
            instances = new List<TExternalInstance>(instancesInGroup);
        }

        /// <summary>
        /// Takes the first label left after IgnoreNulls and falls back to "(None)" when none
        /// remains.
        /// </summary>
        public string Label => instances.Select(instance => instance.Label).IgnoreNulls().FirstOrDefault() ?? "(None)";

        public int Quantity => instances.Count;

        public static IEnumerable<GroupOfItemsByParameters<TExternalInstance>> ExtractGroups(
            IEnumerable<TExternalInstance> externalItems, IEnumerable<IExternalAttributeDefinition> attributeCells, IItemWrapperFactory<TExternalInstance> wrapperFactory = null, bool takeLabelIntoAccount = false)
        {
            // The definitions are materialised once because both the comparer and every WrapItem
            // call reuse them.
            var attributesToGroupBy = attributeCells as IList<IExternalAttributeDefinition> ?? attributeCells.ToList();
            if (wrapperFactory == null)
            {
                return externalItems
                    .GroupBy(i => i, new ExternalItemEqualityComparer<TExternalInstance>(attributesToGroupBy, takeLabelIntoAccount))
                    .Select(g => new GroupOfItemsByParameters<TExternalInstance>(g));
            }

            return externalItems
                .Select(item => wrapperFactory.WrapItem(item, attributesToGroupBy))
                .GroupBy(i => i, new ExternalItemEqualityComparer<IItemWrapper<TExternalInstance>>(attributesToGroupBy, takeLabelIntoAccount))
                .Select(g => new GroupOfItemsByParameters<TExternalInstance>(g.Select(cache => cache.Content)));
        }

        public object GetElementValue(IExternalAttributeDefinition fromDefinition)
        {
            // First() throws on an empty group, which only the public constructor can produce,
            // since GroupBy never yields an empty grouping.
            return instances.First().GetElementValue(fromDefinition).Value;
        }
    }
}
