/*
 * Groups external instances that are equal on a set of attributes, and optionally on label. Each
 * instance is wrapped by the factory together with those attributes. The wrappers are grouped by a
 * comparer over the same attributes. Each group becomes a container holding its unwrapped
 * instances plus those explicit links whose key is one of the group's instances.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public class InstancesGrouperByParamsOptimized<TExternalInstance, TDbItem> :
		IInstanceGrouper<TExternalInstance, TDbItem>
		where TExternalInstance : IExternalItem
	{
		private readonly IItemWrapperFactory<TExternalInstance> wrapperFactory;

		public InstancesGrouperByParamsOptimized(IItemWrapperFactory<TExternalInstance> wrapperFactory)
		{
			this.wrapperFactory = wrapperFactory;
		}

		public IEnumerable<GroupOfInstancesContainer<TExternalInstance, TDbItem>> ExtractGroups(
			IEnumerable<TExternalInstance> externalItems,
			IEnumerable<IExternalAttributeDefinition> attributeCells,
			IReadOnlyDictionary<TExternalInstance, TDbItem> linkedExplicitly,
			bool takeLabelIntoAccount = false)
		{
			// Materialized once, because the same list goes to every WrapItem call and to the
			// comparer.
			var attributesToGroupBy =
				attributeCells as IList<IExternalAttributeDefinition> ?? attributeCells.ToList();
			return
				externalItems
					.Select(item => wrapperFactory.WrapItem(item, attributesToGroupBy))
					.GroupBy(
						i => i,
						new ExternalItemEqualityComparer<IItemWrapper<TExternalInstance>>(attributesToGroupBy,
							takeLabelIntoAccount))
					.Select(
						g =>
							new GroupOfInstancesContainer<TExternalInstance, TDbItem>(
								g.Select(cache => cache.Content),
								linkedExplicitly.Where(
									link => g.Any(cache => cache.Content.Equals(link.Key)))
										.ToDictionary(link => link.Key, link => link.Value)));
		}
	}
}
