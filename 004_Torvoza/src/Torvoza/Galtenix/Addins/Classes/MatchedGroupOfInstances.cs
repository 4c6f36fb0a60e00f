/*
 * Pairs one optional database occurrence with a list of groups of external instances, and compares
 * the occurrence's GrossQuantity with the sum of the groups' Quantity. A missing occurrence counts
 * as quantity zero. Converting to a linked item flattens every group into one list. Splitting
 * rebuilds the match from each group's single-instance split. ToString walks the groups from
 * largest to smallest and hands out the occurrence's quantity as it goes, so each group's label
 * shows its share, its excess or the shortfall.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;


namespace Torvoza.Galtenix.Addins.Classes
{
    public class MatchedGroupOfInstances<TExternalInstance, TDbItem> :
        IMatchedGroupOfInstances<TExternalInstance, TDbItem>,
        IMatchedGroupOfInstancesCounts
        where TExternalInstance : class, IReadOnlyExternalItem
        where TDbItem : class, IRoomArticleOccurrence
    {
        #region Fields

        private readonly IList<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances;
        /// <summary>
        /// Null when the constructor without an occurrence is used. The quantities then count it as
        /// zero, and LinkedInstances is empty.
        /// </summary>
        private readonly TDbItem galtenixItem;

        #endregion

        #region Constructors and initializators
        
        public MatchedGroupOfInstances(
            IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances,
            bool withAmbiguity = false)
        {
            // When the caller passes a List, that same list is stored, so later changes to it show
            // through GroupsOfExternalItems. Any other sequence is copied once here.
            this.groupsOfInstances = groupsOfInstances as List<IGroupOfInstances<TExternalInstance, TDbItem>> ??
                groupsOfInstances.ToList();
            this.IsAmbiguous = withAmbiguity;
        }

        public MatchedGroupOfInstances(
            TDbItem occurrence,
            IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances,
            bool withAmbiguity = false) :
            this(groupsOfInstances, withAmbiguity)
        {
            this.galtenixItem = occurrence;
        }

        #endregion

        #region Properties

        public TDbItem GaltenixItem
        {
            get { return this.galtenixItem; }
        }

        public IList<IGroupOfInstances<TExternalInstance, TDbItem>> GroupsOfExternalItems
        {
            get { return this.groupsOfInstances; }
        }

        public bool IsAmbiguous { get; private set; }

        public int InstancesShortage
        {
            get
            {
                // Occurrence quantity minus the groups' total, so the result is negative when the
                // groups hold more. Example: gross 5 with groups of 2 and 4 gives -1 here and 1
                // from InstancesSurplus.
                int surplus = (this.galtenixItem == null ?
                        0
                        : this.galtenixItem.GrossQuantity) -
                    this.groupsOfInstances.Sum(g => g.Quantity);

                return surplus;
            }
        }

        public int InstancesSurplus
        {
            get
            {
                int surplus = this.groupsOfInstances.Sum(g => g.Quantity) -
                    (this.galtenixItem == null ?
                        0
                        : this.galtenixItem.GrossQuantity);

                return surplus;
            }
        }

        public IEnumerable<TExternalInstance> LinkedInstances
        {
            get
            {
                // Without an occurrence there is nothing to link to, so the groups are not asked.
                // Otherwise each group's GetLinkedTo results are flattened in group order.
                return this.galtenixItem != null ?
                    GroupsOfExternalItems.SelectMany(groupOfInstances =>
                        groupOfInstances.GetLinkedTo(galtenixItem))
                    : Enumerable.Empty<TExternalInstance>();
            }
        }

        #endregion

        #region IMatchedGroupOfInstancesCounts interface implementation

        IRoomArticleOccurrence IMatchedGroupOfInstancesCounts.GaltenixItem
        {
            get { return this.galtenixItem; }
        }

        IEnumerable<int> IMatchedGroupOfInstancesCounts.GroupsOfExternalItems
        {
            get { return this.groupsOfInstances.Select(@group => @group.Quantity); }
        }

        #endregion

        #region IMatchedGroupOfInstances interface implementation

        public LinkedItemBase<TExternalInstance, RoomArticleOccurrence> ToLinkedItem()
        {
            // The 'as' cast yields null when TDbItem is not a RoomArticleOccurrence.
            // ExternalElements is a new list of every instance of every group, in group order.
            return new LinkedItemBase<TExternalInstance, RoomArticleOccurrence>
            {
                State = LinkedItemStates.MatchedOneToMany,
                GaltenixItem = this.galtenixItem as RoomArticleOccurrence,
                ExternalElements = this.GroupsOfExternalItems.SelectMany(@group => @group).ToList(),
            };
        }

        public IMatchedGroupOfInstances<TExternalInstance, TDbItem> SplitBySingleInstance()
        {
            // Keeps the same occurrence and flattens the split of each group into one list. The
            // ambiguity flag is always cleared.
            return new MatchedGroupOfInstances<TExternalInstance, TDbItem>(
                this.galtenixItem,
                this.groupsOfInstances.SelectMany(groupOfInstances =>
                    groupOfInstances.SplitBySingleInstance()),
                false);
        }

        #endregion

        public override string ToString()
        {
            var sb = new StringBuilder();
            int galtenixQuantity = this.galtenixItem == null ? 0 : this.galtenixItem.GrossQuantity;

            // Empty groups are dropped so the label Aggregate below never gets an empty sequence,
            // where it would throw. Sorting ascending and walking backwards prints the largest
            // group first.
            var groups = this.groupsOfInstances
                .Where(g => g.Any())
                .OrderBy(g => g.Quantity)
                .ToList();
            for (int i = groups.Count - 1; i >= 0; i--)
            {
                var group = groups[i];
                // Example: gross 5 with groups of 4 and 3 prints the 4-group as '4' and leaves 1,
                // then prints the 3-group as '1(+2)'. Gross 5 with a single group of 3 prints
                // '3(-2)'; a shortfall is shown only on the last, smallest group.
                var reportingQuantity = group.Quantity > galtenixQuantity ?
                    string.Format("{0}(+{1})", galtenixQuantity, group.Quantity - galtenixQuantity)
                    : i == 0 && galtenixQuantity > group.Quantity ?
                    string.Format("{0}(-{1})", group.Quantity, galtenixQuantity - group.Quantity)
                    : string.Format("{0}", group.Quantity);
                // The test uses the remaining quantity, so once it reaches zero, later groups
                // print as '(Nx<quantity>)' and do not name the occurrence.
                sb.Append(group.Select(item => item.Label).Aggregate((x, y) => x + y) +
                    "-" + (this.galtenixItem != null && galtenixQuantity > 0 ?
                    string.Format("{0}x{1}", this.galtenixItem, reportingQuantity)
                    : string.Format("(Nx{0})", group.Quantity)));
                if (i != 0)
                {
                    sb.Append(' ');
                }

                // Removes this group's share from the remaining quantity, never going below zero.
                galtenixQuantity = galtenixQuantity > group.Quantity ? galtenixQuantity - group.Quantity : 0;
            }

            return sb.ToString();
        }
    }
}
