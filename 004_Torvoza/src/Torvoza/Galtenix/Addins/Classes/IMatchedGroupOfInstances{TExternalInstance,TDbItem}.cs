/*
 * Declares the result of matching external instances against database occurrences. The non-generic
 * counts view gives the occurrence and the groups as plain ints. The generic view hides both with
 * typed members and adds surplus and shortage counts, the linked instances, conversion to a linked
 * item and splitting.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IMatchedGroupOfInstancesCounts
    {
        IRoomArticleOccurrence GaltenixItem { get; }
        /// <summary>
        /// In this view each group is only an int, while the generic view's hiding member gives the
        /// group objects.
        /// </summary>
        IEnumerable<int> GroupsOfExternalItems { get; }
        bool IsAmbiguous { get; }
    }

    public interface IMatchedGroupOfInstances<TExternalInstance, TDbItem> : IMatchedGroupOfInstancesCounts
        where TExternalInstance : class, IReadOnlyExternalItem
        where TDbItem : class, IRoomArticleOccurrence
    {
        /// <summary>
        /// These new members hide the base members. Callers using IMatchedGroupOfInstancesCounts
        /// get the int and IRoomArticleOccurrence versions, so implementers must supply both.
        /// </summary>
        new IList<IGroupOfInstances<TExternalInstance, TDbItem>> GroupsOfExternalItems { get; }
        /// <summary>
        /// Because TDbItem is constrained to IRoomArticleOccurrence, the base getter can return
        /// this same object.
        /// </summary>
        new TDbItem GaltenixItem { get; }
        int InstancesSurplus { get; }
        int InstancesShortage { get; }
        IEnumerable<TExternalInstance> LinkedInstances { get; }

        /// <summary>
        /// The result's database side is always the concrete RoomArticleOccurrence, whatever
        /// TDbItem is.
        /// </summary>
        LinkedItemBase<TExternalInstance, RoomArticleOccurrence> ToLinkedItem();
        IMatchedGroupOfInstances<TExternalInstance, TDbItem> SplitBySingleInstance();        
    }
}
