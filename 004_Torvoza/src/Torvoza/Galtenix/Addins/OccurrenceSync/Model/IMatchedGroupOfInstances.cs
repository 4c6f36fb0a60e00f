/*
 * Describes one planned occurrence matched with groups of external instances. The counts view
 * exposes the occurrence, the groups as integers and an ambiguity flag. The generic view
 * re-declares those members with typed groups and a typed item, and adds the surplus and shortage
 * counts, the linked instances, conversion to a linked item and a split by single instance.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IMatchedGroupOfInstancesCounts
    {
        AddIns.IAmPlannedOccurrence GaltenixItem { get; }
        IEnumerable<int> GroupsOfExternalItems { get; }
        bool IsAmbiguous { get; }
    }

    public interface IMatchedGroupOfInstances<TExternalInstance, TDbItem> : IMatchedGroupOfInstancesCounts where TExternalInstance : class, IReadOnlyExternalItem where TDbItem : AddIns.IAmPlannedOccurrence
    {
        IList<IGroupOfInstances<TExternalInstance, TDbItem>> GroupsOfExternalItems { get; }
        new TDbItem GaltenixItem { get; }

        int InstancesSurplus { get; }
        int InstancesShortage { get; }
        IEnumerable<TExternalInstance> LinkedInstances { get; }
        ILinkedItem<TExternalInstance, TDbItem> ToLinkedItem();

        IMatchedGroupOfInstances<TExternalInstance, TDbItem> SplitBySingleInstance();
    }
}
