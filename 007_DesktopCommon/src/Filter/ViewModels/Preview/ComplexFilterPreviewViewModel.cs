/*
 * Builds a read-only preview of a complex filter by wrapping each of its groups in a
 * `FilterPreviewGroupViewModel`. The list is built once in the constructor, so later changes to
 * the groups are not reflected in it.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.Views.Preview;
using Infrastructure.Extensions;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Filter.ViewModels.Preview
{
    public class ComplexFilterPreviewViewModel : ViewModelBase<FilterPreviewView>
    {
        private readonly ComplexFilterViewModel filterVm;

        public ComplexFilterPreviewViewModel(ComplexFilterViewModel filterVm)
            : base(new FilterPreviewView())
        {
            this.filterVm = filterVm;
            RootGroups = this.filterVm.Groups.Select(x => new FilterPreviewGroupViewModel(x)).ToList();
            // The last group is found by reference; only that one gets `IsLast`, which hides its
            // trailing and/or connector.
            RootGroups.ForEach(x => x.IsLast = RootGroups.LastOrDefault() == x);
        }

        public IList<FilterPreviewGroupViewModel> RootGroups { get; }

        public string AndOrDescription => filterVm.AndOrDescription;
    }
}
