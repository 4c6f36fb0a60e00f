using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Navigation.FilterConditionViewModels;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// The filter group of a perspective's navigation pane: the condition entries of the
    /// perspective's IFilterConditionViewModelFactory, shown one by one through the "add" entry
    /// (last in the list); a removed entry is reset (off the filter) and offered again.
    /// </summary>
    public class FilterGroupViewModel : ViewModelBase<FilterGroupPaneView>, ISupportConditionalFilters
    {
        private readonly IList<IFilterConditionViewModel> allConditions;

        public FilterGroupViewModel(IFilterConditionViewModelFactory filterConditionViewModelFactory)
            : base(new FilterGroupPaneView())
        {
            allConditions = filterConditionViewModelFactory.CreateFilterGroupViewModels().ToList();
            foreach (var removable in allConditions.OfType<RelationMultiSelectFilterConditionViewModel>())
            {
                removable.Removed += RemoveCondition;
            }

            Conditions = new ObservableCollection<IFilterConditionViewModel>
            {
                new DummyFilterConditionViewModel(() => allConditions.Where(condition => !Conditions.Contains(condition)).ToList(), AddCondition)
            };
            View.DataContext = this;
        }

        /// <summary>
        /// The shown entries, the "add" entry last.
        /// </summary>
        public ObservableCollection<IFilterConditionViewModel> Conditions { get; }

        IView ISupportConditionalFilters.View => View;

        private void AddCondition(IFilterConditionViewModel condition)
        {
            Conditions.Insert(Conditions.Count - 1, condition);
            condition.IsOpen = true;
        }

        private void RemoveCondition(IFilterConditionViewModel condition)
        {
            if (condition.CanRemove && Conditions.Remove(condition))
            {
                condition.Reset();
            }
        }
    }
}
