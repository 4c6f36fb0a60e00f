/*
 * Keeps a mutable list of external instances that can be split into child groups and merged back.
 * TakeOutInstances moves instances into a new child, so they leave Quantity and the not-linked
 * counts here but stay visible through AllInstances; Reset folds every child back in. All groups
 * made from one container share its explicit-link dictionary by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class GroupOfInstancesContainer<TExternalInstance, TDbItem> :
        IGroupOfInstances<TExternalInstance, TDbItem>,
        IGroupOfInstancesRead<TExternalInstance, TDbItem>
        where TExternalInstance : IExternalItem
    {
        private readonly IList<GroupOfInstancesContainer<TExternalInstance, TDbItem>> subGroups;
        /// <summary>
        /// Shared by reference with every group made through TakeOutInstances,
        /// SplitBySingleInstance or Clone.
        /// </summary>
        private readonly IDictionary<TExternalInstance, TDbItem> linkedExplicitly;

        protected IList<TExternalInstance> Instances { get; private set; }

        public GroupOfInstancesContainer(
            IEnumerable<TExternalInstance> groupOfInstances,
            IDictionary<TExternalInstance, TDbItem> linkedExplicitly = null)
        {
            Instances = new List<TExternalInstance>(groupOfInstances);
            subGroups = new List<GroupOfInstancesContainer<TExternalInstance, TDbItem>>();
            this.linkedExplicitly = linkedExplicitly ?? new Dictionary<TExternalInstance, TDbItem>();
        }

        public IEnumerable<TExternalInstance> AllInstances
        {
            get
            {
                // Only direct children are included, so instances that a child has moved on into a
                // grandchild are left out.
                return Instances.Union(
                    subGroups.SelectMany(subGroup => subGroup.Instances));
            }
        }

        public string Label
        {
            get
            {
                // Falls back to "(None)" when no label is found, including for an empty group.
                return Instances.Select(instance => instance.Label).IgnoreNulls().FirstOrDefault() ?? "(None)";
            }
        }

        public IGroupOfInstances<TExternalInstance, TDbItem> TakeOutInstances(
            IEnumerable<TExternalInstance> instancesToTakeOut)
        {
            // ToList materialises the intersection before the loop below removes items, because
            // Intersect is lazy and reads Instances.
            var takenOut = Instances.Intersect(instancesToTakeOut).ToList();
            // All only drives Remove over each item; each item came from Instances, so Remove
            // returns true and the loop never stops early.
            takenOut.All(Instances.Remove);

            var subGroup = new GroupOfInstancesContainer<TExternalInstance, TDbItem>(takenOut, linkedExplicitly);
            subGroups.Add(subGroup);

            return subGroup;
        }

        /// <summary>
        /// The groups are built lazily on each enumeration and are not added as children, so Reset
        /// never merges them back.
        /// </summary>
        public IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> SplitBySingleInstance()
        {
            return Instances.Select(instance => new GroupOfInstancesContainer<TExternalInstance,TDbItem>(
                    new[]
                    {
                        instance
                    }, linkedExplicitly));
        }

        public void AddInstance(TExternalInstance newInstance)
        {
            Instances.Add(newInstance);
        }

        public void Reset()
        {
            // Walks backwards so RemoveAt does not shift children not yet visited; each child is
            // reset first so its own children's instances come back with it.
            for (var i = subGroups.Count - 1; i >= 0; i--)
            {
                subGroups[i].Reset();
                Instances.AddRangeUnique(subGroups[i].Instances);
                subGroups.RemoveAt(i);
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

        public int Quantity
        {
            get
            {
                return Instances.Count;
            }
        }

        public IEnumerable<IKeyValuePair<TExternalInstance, TDbItem>> LinkedExplicitly
        {
            get
            {
                return linkedExplicitly.Select(x => new KeyValuePairRead<TExternalInstance, TDbItem>(x.Key, x.Value));
            }
        }

        public IGroupOfInstances<TExternalInstance, TDbItem> Clone()
        {
            // Copies the instance list but not the children, and shares the link dictionary.
            return new GroupOfInstancesContainer<TExternalInstance, TDbItem>(Instances, linkedExplicitly);
        }

        public IEnumerator<TExternalInstance> GetEnumerator()
        {
            return Instances.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Instances.GetEnumerator();
        }
    }
}
