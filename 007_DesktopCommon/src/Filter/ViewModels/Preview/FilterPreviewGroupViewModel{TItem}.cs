/*
 * Mirrors a filter group container as a read-only preview tree. Each filter part of the group
 * becomes a level for TItem, and each subgroup recursively becomes another preview group. The
 * whole subtree is built in the constructor, so later edits to the container are not reflected.
 * IsLast marks the final sibling so its AND/OR connector can be hidden.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Filter.Views.Preview;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;

namespace Desktop.Common.Filter.ViewModels.Preview
{
    public class FilterPreviewGroupViewModel<TItem> : ViewModelBase<FilterPreviewGroupView> where TItem: DbParametricItem, new()
    {
        private readonly FilterGroupContainerViewModel<TItem> filterVm;
        public FilterPreviewGroupViewModel(FilterPreviewGroupView view, FilterGroupContainerViewModel<TItem> filterVm) : base(view)
        {
            this.filterVm = filterVm;
            Levels = this.filterVm.Group.FilterParts.Select(x => new FilterPreviewLevelViewModel(new FilterPreviewLevelView(), x.GetDbFilterFactory(typeof(TItem)))).ToList();
            SubGroups = this.filterVm.SubGroups.Select(x => new FilterPreviewGroupViewModel<TItem>(new FilterPreviewGroupView(), x)).ToList();
            if (SubGroups.Any())
            {
                // Only the final subgroup gets IsLast true. For example, with subgroups A, B and
                // C, A and B stay false and C becomes true.
                SubGroups.ForEach(x => x.IsLast = SubGroups.LastOrDefault() == x);
            }
            Levels.ForEach(x => x.IsLast = Levels.LastOrDefault() == x);
        }

        public IList<FilterPreviewLevelViewModel> Levels { get; private set; }
        public IList<FilterPreviewGroupViewModel<TItem>> SubGroups { get; private set; } 
        public Visibility AndOrVisibility
        {
            get { return IsLast ? Visibility.Collapsed : Visibility.Visible; }
        }

        public Visibility SubGroupsAndOrVisibility
        {
            get
            {
                // The connector between this group's own levels and its subgroups shows only when
                // both lists are non-empty.
                if (!Levels.Any() || !SubGroups.Any()) return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public string AndOrDescription
        {
            get { return filterVm.AndOrDescription; }
        }

        public string BackgroundColor
        {
            get { return filterVm.BackgroundColor; }
        }

        public string GroupName
        {
            get { return filterVm.GroupLabel; }
        }

        private bool isLast;
        /// <summary>
        /// The setter raises no notification. It is set right after construction by the parent,
        /// before anything binds to it.
        /// </summary>
        public bool IsLast
        {
            get { return isLast; }
            set { isLast = value; }
        }
    }
}
