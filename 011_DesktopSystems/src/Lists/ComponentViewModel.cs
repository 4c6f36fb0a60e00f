/*
 * Row view model for one occurrence in a component tree. Populate sets the item, the icon and how
 * expandability is worked out; SetParent then links the row to a parent row and records the system
 * membership that makes its row id unique. Expansion state lives in isExpanded. The IsExpanded
 * setter notifies bindings and fires IsExpandedChanged, while ExpandChildren, Collapse and Refresh
 * change the field directly. Equality combines the base comparison with a recursive check that
 * both rows sit under equal parents.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Notification;
using Infrastructure.Extensions;

namespace Desktop.Systems.Lists
{
    public class ComponentViewModel : ParametricItemListItemViewModelBase<Occurrence>, ISortableHierarchicalViewModel<ComponentViewModel>
    {
        private bool isExpanded;
        /// <summary>
        /// Stays empty until SetParent runs, so a root row's UniqueRowId is just its item id.
        /// </summary>
        private string membershipIdentifier = string.Empty;

        public ComponentViewModel()
        {
            // New rows start bold; SetParent and Refresh later keep bold only for system
            // components.
            FontWeight = FontWeights.Bold;
            IsExpandedChanged = new WeakEvent<ComponentViewModel, bool>();
            isExpanded = false;
            Children = new List<ComponentViewModel>();
        }

        public WeakEvent<ComponentViewModel, bool> IsExpandedChanged { get; set; }

        /// <summary>
        /// One more than the parent's depth, so nested rows indent by level; a row without a
        /// parent is a root at depth 0.
        /// </summary>
        public int Depth => Parent == null ? 0 : Parent.Depth + 1;

        public string Icon { get; private set; }

        public Domain.System System { get; set; }

        public string SystemLabel
        {
            get { return System != null ? System.NumberAndName : string.Empty; }
        }

        public bool HasParent
        {
            get { return this.Parent != null; }
        }

        /// <summary>
        /// The membership object id is prefixed so the same occurrence shown under two systems gets
        /// two distinct row ids, e.g. "12" + "7" gives "12:7"; the membership id is followed by a
        /// separator.
        /// </summary>
        public string UniqueRowId
        {
            get { return membershipIdentifier + Item.Id.ToString(); }
        }

        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                isExpanded = value;
                this.Notify("IsExpanded");
                // Fires after the property notification, and only through this setter;
                // ExpandChildren, Collapse and Refresh never raise this event.
                IsExpandedChanged?.Fire(this, value);
            }
        }

        public bool CanExpand
        {
            get
            {
                // Populate must run before CanExpand is read, since CanExpandFunc is only assigned
                // there.
                return CanExpandFunc();
            }
        }

        public Func<bool> CanExpandFunc { get; set; }

        public ComponentViewModel Parent { get; private set; }

        public List<ComponentViewModel> Children { get; }

        public void Populate(Occurrence occurrence, OccurrenceMapper mapper)
        {
            Item = occurrence;
            Icon = occurrence.IsSystemComponent ? "SystemComponentIcon" : "ComponentIcon";
            // Evaluated on each read, so CanExpand follows the item's current component count
            // attribute; a count of 0 means the row cannot expand.
            CanExpandFunc = () => Item.GetAttribute(mapper.GetComponentCountAttributeDefinition()).IntValue > 0;

            if (Item.IsSubOccurrence)
            {
                // Sub-occurrences are drawn gray; nothing here resets the color for other items.
                TextColor = Brushes.DarkGray;
            }
        }

        public void SetParent(ComponentViewModel parent, SystemOccurrenceMap membership)
        {
            Parent = parent;

            // A system assigned earlier, as the factory does, takes precedence over the
            // membership's system.
            if (this.System == null)
            {
                this.System = membership.System;
            }

            // Overwritten on each call, so re-parenting under another membership changes
            // UniqueRowId.
            membershipIdentifier = membership.GetObjectId().ToString() + ":";

            // Reads Item, so Populate has to run before SetParent.
            FontWeight = (Item.IsSystemComponent) ? FontWeights.Bold : FontWeights.Normal;
        }

        public void ExpandChildren(IEnumerable<ComponentViewModel> newChildren)
        {
            // Appends to any existing children; only Collapse clears them.
            Children.AddRange(newChildren.AsList());
            isExpanded = true;
            // Notifies bindings of IsExpanded but does not fire IsExpandedChanged.
            Notify<bool>(() => IsExpanded);
        }

        public void Collapse()
        {
            Children.Clear();
            // Unlike ExpandChildren, this raises no change notification.
            isExpanded = false;
        }

        public override void Refresh(Occurrence item)
        {
            base.Refresh(item);
            // CanExpand is re-notified first because the refreshed item may carry a new component
            // count.
            Notify<bool>(() => CanExpand);

            if (!CanExpand)
            {
                // A row whose count dropped to 0 is forced collapsed, while its Children list is
                // left as it is.
                isExpanded = false;
            }

            FontWeight = (Item.IsSystemComponent) ? FontWeights.Bold : FontWeights.Normal;
            Notify<bool>(() => IsExpanded);
            Notify<string>(() => Icon);
        }

        public override string ToString()
        {
            string parentInfo = HasParent ? "Parent: " + Parent.UniqueRowId : "No parent";
            return "ComponentViewModel Id:" + UniqueRowId + ", " + parentInfo;
        }

        public override bool Equals(object obj)
        {
            bool baseEquals = base.Equals(obj);
            bool hasSameParent = false;

            var otherViewModel = obj as ComponentViewModel;
            if (otherViewModel != null)
            {
                // Any object that is not a ComponentViewModel leaves hasSameParent false, so
                // Equals returns false for it.
                hasSameParent = HasSameParent(this, otherViewModel);
            }

            return baseEquals && hasSameParent;
        }

        private bool HasSameParent(ComponentViewModel first, ComponentViewModel last)
        {
            // Recurses up the parent chain through Equals, so two rows are equal only if each pair
            // of ancestors is equal as well; two roots compare on the base result alone.
            return (!first.HasParent && !last.HasParent)
                        ||
                    (first.HasParent && last.HasParent && first.Parent.Equals(last.Parent));
        }
    }
}
