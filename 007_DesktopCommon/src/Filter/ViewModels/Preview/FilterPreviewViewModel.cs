/*
 * Root of the filter preview: one preview group per top-level group of the complex editor, with
 * the last one flagged so its connector hides. The list is fixed at construction, while
 * AndOrDescription is read live from the editor.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.Views.Preview;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;

namespace Desktop.Common.Filter.ViewModels.Preview
{
    public class FilterPreviewViewModel<TItem> : ViewModelBase<FilterPreviewView> where TItem: DbParametricItem, new()
    {
        private readonly ComplexFilterViewModel<TItem> filterVm;
        public FilterPreviewViewModel(FilterPreviewView view, ComplexFilterViewModel<TItem> filterVm) : base(view)
        {
            this.filterVm = filterVm;
            RootGroups = filterVm.Groups.Select(x => new FilterPreviewGroupViewModel<TItem>(new FilterPreviewGroupView(), x)).ToList();
            RootGroups.ForEach(x => x.IsLast = RootGroups.LastOrDefault() == x);
        }

        public IList<FilterPreviewGroupViewModel<TItem>> RootGroups { get; private set; }

        public string AndOrDescription
        {
            get { return filterVm.AndOrDescription; }
        }
    }
}
