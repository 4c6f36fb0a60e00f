/*
 * Describes a labeled group of external instances with a quantity. It exposes the instances that
 * are not linked and the explicit instance-to-database-item pairs. The writable interface builds
 * on the read view and adds operations to take instances out, clone, split into one group per
 * instance, add an instance and reset.
 */
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IGroupOfInstancesRead<out TExternalInstance, out TDbItem> : IEnumerable<TExternalInstance>
    {
        string Label { get; }
        int Quantity { get; }

        IEnumerable<TExternalInstance> NotLinkedInstances { get; }
        IEnumerable<IKeyValuePair<TExternalInstance, TDbItem>> LinkedExplicitly { get; }
    }

    public interface IGroupOfInstances<TExternalInstance, out TDbItem> : IGroupOfInstancesRead<TExternalInstance, TDbItem>, IEnumerable<TExternalInstance> where TExternalInstance : IReadOnlyExternalItem
    {
        IGroupOfInstances<TExternalInstance, TDbItem> TakeOutInstances(IEnumerable<TExternalInstance> matchedInstances);
        IGroupOfInstances<TExternalInstance, TDbItem> Clone();
        IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> SplitBySingleInstance();
        void AddInstance(TExternalInstance newInstance);
        void Reset();
    }
}
