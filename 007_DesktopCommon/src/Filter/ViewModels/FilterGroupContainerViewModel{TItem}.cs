/*
 * Models one node of a nested filter tree: it owns a group of conditions plus child containers of
 * the same type one level deeper. Children report upward through two weak events. Remove asks the
 * parent to drop them, and Change is re-fired by every container, so an edit anywhere reaches the
 * top. GetDbFilterFactory turns the tree into nested composite factories, and SetDbFilterFactory
 * rebuilds child containers from one. Both recurse through SubGroups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.Views;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using Domain.Services.Filter;
using System.Windows;
using Infrastructure.ORM;

namespace Desktop.Common.Filter.ViewModels
{
    public class FilterGroupContainerViewModel<TItem> : ViewModelBase<FilterGroupContainerView> where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Children are created with level + 1; the value is used only to shade BackgroundColor.
        /// </summary>
        private readonly int level;
        private string groupLabel;
        private bool isLast;
        private bool isOnlyGroup;
        private bool isReadOnly;

        /// <summary>
        /// Fired with this instance by OnRemove; a parent handles it in RemoveSubGroup.
        /// </summary>
        public WeakEvent<FilterGroupContainerViewModel<TItem>> Remove = new WeakEvent<FilterGroupContainerViewModel<TItem>>();
        /// <summary>
        /// Parents subscribe ChangeAndOr to it, so a change chains up through every ancestor.
        /// </summary>
        public WeakEvent Change = new WeakEvent();

        public FilterGroupContainerViewModel(FilterGroupContainerView view, int level, string defaultGroupLabel) : base(view)
        {
            this.level = level;
            GroupLabel = defaultGroupLabel;
            View.AddNew += OnAddNew;
            View.Remove += OnRemove;
            Group = new FilterGroupViewModel<TItem>(new FilterGroupView());
            Group.PartAdded += OnPartAdded;
            Group.Changed += ChangeAndOr;
            SubGroups = new List<FilterGroupContainerViewModel<TItem>>();            
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                Notify(() => IsReadOnly);

                // Pushed down to the condition group and, through their own setters, recursively
                // to each subgroup currently in the list.
                Group.IsReadOnly = isReadOnly;
                SubGroups.ForEach(sg => sg.IsReadOnly = isReadOnly);
            }
        }

        public FilterGroupViewModel<TItem> Group { get; private set; }
        public IList<FilterGroupContainerViewModel<TItem>> SubGroups { get; private set; }

        public string BackgroundColor
        {
            // One hex digit repeated as a grey. Level 0 gives 15 - 1 = 14, which is "E", so the
            // colour is "#EEE"; level 1 gives "#DDD". The digit stays a single character only for
            // levels 0 to 14.
            get { return "#{0}{0}{0}".FormatWith((15 - (level + 1)).ToString("X")); }
        }

        public string AndOrDescription
        {
            get { return Group.IsAndGroup ? Language.GetLang("LANG_AND") : Language.GetLang("LANG_OR"); }            
        }

        public bool IsLast
        {
            get { return isLast; }
            set
            {
                isLast = value;
                // Only the last subgroup hides its AND/OR connector, since no sibling follows it.
                Notify(() => AndOrVisibility);
            }
        }

        public bool IsOnlyGroup
        {
            get { return isOnlyGroup; }
            set
            {
                isOnlyGroup = value;
                Notify(() => IsOnlyGroup);
                Notify(() => RemoveVisibility);
            }
        }

        public Visibility AndOrVisibility
        {
            get { return !isLast ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility RemoveVisibility
        {
            // Hidden rather than Collapsed keeps the button's space in the layout.
            get { return !IsOnlyGroup ? Visibility.Visible : Visibility.Hidden; }
        }

        public string GroupLabel
        {
            get { return groupLabel; }
            set
            {
                groupLabel = value;
                Notify(() => GroupLabel);
                Notify(() => AddLabel);
                Notify(() => Header);
            }
        }

        public string AddLabel
        {
            get { return string.Format(Language.GetLang("LANG_FILTER_ADD_SUBCONDITION_TO"), GroupLabel); }
        }

        public string Header
        {
            get
            {
                // Counts only conditions with a chosen attribute. With three parts, two of them
                // filled, and one subgroup, the header reads "2 <conditions>, 1 <subgroups>".
                var header = "{0} {1}".FormatWith(
                    Group.FilterParts.Count(x => x.Attribute.SelectedAttribute != null),
                    Language.GetLang("LANG_FILTER_CONDITION_OR_CONDITIONS"));
                if (SubGroups.Any())
                {
                    header += ", {0} {1}".FormatWith(SubGroups.Count, Language.GetLang("LANG_FILTER_SUBGROUP_OR_SUBGROUPS"));
                }
                return header;
            }
        }

        public bool IsValid
        {
            get { return Group.IsValid && SubGroups.All(sg => sg.IsValid); }
        }

        public IFilterFactory GetDbFilterFactory(Type filterEntityType)
        {
            var groupFactory = Group.GetDbFilterFactory(filterEntityType);
            var subGroupFactories = SubGroups.Select(x => x.GetDbFilterFactory(filterEntityType));
            // The node's own condition factory comes first, then one nested composite per
            // subgroup, all joined by this group's AND/OR choice.
            return new CompositeDbFilterFactory(new List<IFilterFactory> { groupFactory }.Concat(subGroupFactories).ToList(), Group.IsAndGroup);
        }

        public void SetDbFilterFactory(CompositeDbFilterFactory factory)
        {
            // A subgroup composite built by GetDbFilterFactory starts with its group's composite,
            // so it fails the all-leaf test. That leaves this node's own condition factory as the
            // match.
            var groupFactory = factory.SubFactories.FirstOrDefault(x => (x as CompositeDbFilterFactory).SubFactories.All(y => y is DbFilterFactory));
            if (groupFactory != null)
            {
                Group.SetDbFilterFactory(groupFactory as CompositeDbFilterFactory);
            }

            var subGroupFactories = factory.SubFactories.OfType<CompositeDbFilterFactory>().Where(x => x != groupFactory);
            foreach (var subGroupFactory in subGroupFactories)
            {
                // Child labels extend the parent's: parent "1" with two subgroups names the next
                // child "1-3".
                var groupContainer = new FilterGroupContainerViewModel<TItem>(new FilterGroupContainerView(), level + 1, "{0}-{1}".FormatWith(GroupLabel, SubGroups.Count + 1));
                groupContainer.SetDbFilterFactory(subGroupFactory);
                AddGroup(groupContainer);
            }
        }

        private void OnAddNew()
        {
            var groupContainer = new FilterGroupContainerViewModel<TItem>(new FilterGroupContainerView(), level + 1, "{0}-{1}".FormatWith(GroupLabel, SubGroups.Count + 1));
            AddGroup(groupContainer);
        }

        private void AddGroup(FilterGroupContainerViewModel<TItem> groupContainer)
        {
            groupContainer.Remove += RemoveSubGroup;
            groupContainer.Change += ChangeAndOr;
            // Replaced by a new list rather than mutated, so the notification below hands the view
            // a new collection.
            SubGroups = SubGroups.Concat(new List<FilterGroupContainerViewModel<TItem>> { groupContainer }).ToList();
            // Only the newest child hides its connector, and every child shows its remove button.
            SubGroups.ForEach(sg => sg.IsLast = sg == SubGroups.Last());
            SubGroups.ForEach(sg => sg.IsOnlyGroup = false);
            Notify(() => SubGroups);
            Notify(() => Header);

            Change.Fire();
        }

        private void RemoveSubGroup(FilterGroupContainerViewModel<TItem> subGroup)
        {
            SubGroups = SubGroups.Where(x => x != subGroup).ToList();

            if (SubGroups.Any())
            {
                SubGroups.ForEach(sg => sg.IsLast = sg == SubGroups.Last());
                SubGroups.ForEach(sg => sg.IsOnlyGroup = false);
            }

            Notify(() => SubGroups);
            Notify(() => Header);

            Change.Fire();
        }

        private void OnRemove()
        {
            // Remove goes first, so the parent has already dropped this node when Change is
            // raised.
            Remove.Fire(this);
            Change.Fire();
        }

        private void OnPartAdded()
        {
            Notify(() => Header);
            Change.Fire();
        }

        /// <summary>
        /// Handles both the group's AND/OR switch and any child's Change. It refreshes the
        /// connector text and the header, then passes the change up.
        /// </summary>
        private void ChangeAndOr()
        {
            Notify(() => AndOrDescription);
            Notify(() => Header);
            Change.Fire();
        }
    }
}
