/*
 * Sorts external instances into groups whose members match on a chosen set of attributes, and
 * gives each group the explicit links from its own instances to database items. ExtractGroups
 * builds the top-level groups. TakeOutInstances moves instances out of a group into child
 * subgroups that share the parent's link dictionary, and Reset folds them back in. The base
 * class's Instances collection is changed in place by these calls.
 */
using Integration.Concepts;
using Integration.Concepts.Model;
namespace Torvoza.Galtenix.Addins.Classes
{
    using Torvoza.Galtenix.Classes;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public partial class GroupOfInstancesContainer<TExternalInstance, TDbItem> 
        : GroupOfItemsByParameters<TExternalInstance>, IExternalItem, IGroupOfInstances<TExternalInstance, TDbItem> 
        where TExternalInstance : IExternalItem
    {
        /// <summary>
        /// Filled by TakeOutInstances; the instances held here stay out of this group's Instances
        /// until Reset returns them.
        /// </summary>
        private readonly IList<GroupOfInstancesContainer<TExternalInstance, TDbItem>> subGroups;
        private readonly IDictionary<TExternalInstance, TDbItem> linkedExplicitly;

        public GroupOfInstancesContainer(
            IEnumerable<TExternalInstance> groupOfInstances,
            IDictionary<TExternalInstance, TDbItem> linkedExplicitly = null) : base(groupOfInstances)
        {
            this.subGroups = new List<GroupOfInstancesContainer<TExternalInstance, TDbItem>>();
            // A null argument becomes an empty dictionary, so the link lookups need no null
            // checks.
            this.linkedExplicitly = linkedExplicitly ?? new Dictionary<TExternalInstance, TDbItem>();
        }

        public static IEnumerable<GroupOfInstancesContainer<TExternalInstance, TDbItem>> ExtractGroups(
            IEnumerable<TExternalInstance> externalItems, 
            IEnumerable<IExternalAttributeDefinition> attributeCells, 
            IDictionary<TExternalInstance, TDbItem> linkedExplicitly, 
            IItemWrapperFactory<TExternalInstance> wrapperFactory = null,
            bool takeLabelIntoAccount = false)
        {
            // Reuses the argument when it is already a list, so the comparer and each wrapper do
            // not enumerate it again.
            var attributesToGroupBy = attributeCells as IList<IExternalAttributeDefinition> 
                ?? attributeCells.ToList();

            if(wrapperFactory == null)
            {
                // With no factory, items are compared directly on the attributes, and each group
                // keeps only the links whose key is one of its members.
                return externalItems.GroupBy(
                    i => i,
                    new ExternalItemEqualityComparer<TExternalInstance>(attributesToGroupBy, takeLabelIntoAccount))
                    .Select(g => new GroupOfInstancesContainer<TExternalInstance, TDbItem>(
                        g, 
                        linkedExplicitly.Where(link => g.Contains(link.Key))
                        .ToDictionary(link => link.Key, link => link.Value)));
            }

            // With a factory, each item is wrapped first and grouping compares the wrappers;
            // Content unwraps each member, and link keys are matched to it with Equals.
            var itemCaches = externalItems.Select(item => wrapperFactory.WrapItem(item, attributesToGroupBy));

            return itemCaches.GroupBy(
                item => item,
                new ExternalItemEqualityComparer<IItemWrapper<TExternalInstance>>(attributesToGroupBy, takeLabelIntoAccount))
                .Select(g => new GroupOfInstancesContainer<TExternalInstance, TDbItem>(
                    g.Select(cache => cache.Content),
                    linkedExplicitly.Where(link => g.Any(cache => cache.Content.Equals(link.Key)))
                    .ToDictionary(link => link.Key, link => link.Value)));
        }

        #region IGroupOfInstances

        public IEnumerable<TExternalInstance> AllInstances
        {
            get
            {
                // Union yields each instance once. It reads only the direct subgroups' Instances,
                // so instances taken out of a subgroup again are not listed.
                return Instances.Union(subGroups.SelectMany(subGroup => subGroup.Instances));
            }
        }

        public int QuantityNotLinked
        {
            get
            {
                return Instances.Count(instance => !linkedExplicitly.ContainsKey(instance));
            }
        }

        public IEnumerable<TExternalInstance> NotLinkedInstances
        {
            get
            {
                return Instances.Where(instance => !linkedExplicitly.ContainsKey(instance));
            }
        }

        public IGroupOfInstances<TExternalInstance, TDbItem> TakeOutInstances(
            IEnumerable<TExternalInstance> instancesToTakeOut)
        {
            // Only instances currently in this group are moved, and the rest of the argument is
            // ignored. The list is built before removal so that Instances is not changed while
            // Intersect is still enumerating it.
            var actuallyTakenOut = Instances.Intersect(instancesToTakeOut).ToList();

            // All calls Remove for each instance in turn and stops at the first call that returns
            // false.
            actuallyTakenOut.All(Instances.Remove);

            var newSubGroup = new GroupOfInstancesContainer<TExternalInstance, TDbItem>(actuallyTakenOut, this.linkedExplicitly);

            subGroups.Add(newSubGroup);

            return newSubGroup;
        }

        public IEnumerable<TExternalInstance> GetLinkedTo(TDbItem itemInGaltenix)
        {
            // Scans every link and compares values with Equals, so several instances can be
            // returned for one item.
            return linkedExplicitly.Where(link => link.Value.Equals(itemInGaltenix)).Select(link => link.Key);
        }

        public IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> SplitBySingleInstance()
        {
            // The single-instance groups share this group's links but are not added to subGroups,
            // and this group's Instances stays unchanged.
            return Instances.Select(instance => new GroupOfInstancesContainer<TExternalInstance, TDbItem>(new[] { instance }, this.linkedExplicitly));
        }

        public void AddInstance(TExternalInstance newInstance)
        {
            this.Instances.Add(newInstance);
        }

        public void Reset()
        {
            // Goes from last to first so RemoveAt does not shift the indexes still to visit. Each
            // subgroup is reset first, so the instances taken out of it return to it before it is
            // merged back here.
            for(int Idx = subGroups.Count - 1; Idx >= 0; --Idx)
            {
                subGroups[Idx].Reset();
                this.Instances.AddRangeUnique(subGroups[Idx].Instances);
                this.subGroups.RemoveAt(Idx);
            }
        }

        public IGroupOfInstances<TExternalInstance, TDbItem> Clone()
        {
            // The clone starts with no subgroups and shares this group's link dictionary.
            return new GroupOfInstancesContainer<TExternalInstance, TDbItem>(this.Instances, this.linkedExplicitly);
        }
        #endregion

        #region IEnumerable implementation
        /// <summary>
        /// Yields only this group's direct Instances; use AllInstances to include the instances
        /// held in subgroups.
        /// </summary>
        public IEnumerator<TExternalInstance> GetEnumerator()
        {
            return Instances.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Instances.GetEnumerator();
        }
        #endregion
    }

}
