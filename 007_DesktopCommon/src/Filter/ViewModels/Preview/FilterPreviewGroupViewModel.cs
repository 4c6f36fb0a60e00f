/*
 * Builds a read-only preview of one filter group, recursing into its subgroups. Each filter part
 * becomes a `FilterPreview` built from the part's `DbFilterFactory` for the group's `ForType`. The
 * last level and the last subgroup are flagged, so their trailing and/or connector can be hidden.
 * Labels, colour and the and/or text are read from the wrapped group when accessed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Filter.Views.Preview;
using Infrastructure.Extensions;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Filter.ViewModels.Preview
{
    public class FilterPreviewGroupViewModel : ViewModelBase<FilterPreviewGroupView>
    {
        private readonly FilterGroupContainerViewModel filterVm;

        public FilterPreviewGroupViewModel(FilterGroupContainerViewModel filterVm)
            : base(new FilterPreviewGroupView())
        {
            this.filterVm = filterVm;
            Levels = this.filterVm.Group.FilterParts.Select(x => new FilterPreview(x.GetDbFilterFactory(filterVm.ForType))).ToList();
            SubGroups = this.filterVm.SubGroups.Select(x => new FilterPreviewGroupViewModel(x)).ToList();
            if (SubGroups.Any())
            {
                // Compared by reference against the last element, so exactly one subgroup ends up
                // flagged.
                SubGroups.ForEach(x => x.IsLast = SubGroups.LastOrDefault() == x);
            }

            Levels.ForEach(x => x.IsLast = Levels.LastOrDefault() == x);
        }

        public IList<FilterPreview> Levels { get; }

        public IList<FilterPreviewGroupViewModel> SubGroups { get; }

        public Visibility AndOrVisibility => IsLast ? Visibility.Hidden : Visibility.Visible;

        /// <summary>
        /// A connector between the group's own levels and its subgroups is shown only when both
        /// lists have entries.
        /// </summary>
        public Visibility SubGroupsAndOrVisibility => Levels.Any() && SubGroups.Any() ? Visibility.Visible : Visibility.Hidden;

        public string AndOrDescription => filterVm.AndOrDescription;

        public string BackgroundColor => filterVm.BackgroundColor;

        public string GroupName => filterVm.GroupLabel;

        public bool IsLast { get; set; }
    }
}
