using System.Collections.Generic;
using System.Linq;
using Desktop.Common.FilterConditions;
using Domain.Services.FilterConditions;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Desktop.Common.Navigation.FilterConditionViewModels
{
    /// <summary>
    /// A multi-select filter condition shown as a dropdown of its possible values: a changed
    /// selection sets the condition's values and hands it to the perspective's filter condition
    /// manager (which refilters the perspective's list); an empty selection, Reset or Remove takes
    /// the condition off the filter.
    /// </summary>
    public class RelationMultiSelectFilterConditionViewModel : PropertyChangedImpl, IFilterConditionViewModel
    {
        private readonly IPerspectiveFilterConditionManager filterConditionManager;
        private bool isOpen;
        private bool resetting;

        public RelationMultiSelectFilterConditionViewModel(IFilterCondition filterCondition, IPerspectiveFilterConditionManager filterConditionManager)
        {
            FilterCondition = filterCondition;
            this.filterConditionManager = filterConditionManager;
            // Each entry keeps the condition's own value, which is what the condition takes back.
            Values = filterCondition.PossibleValues.OfType<IMultiSelectFilterValue>().Select(value => new FilterValueViewModel(value, value.Label)).ToList();
            Values.ForEach(value => value.SelectionChanged += OnValueSelectionChanged);
            Removed = new WeakEvent<IFilterConditionViewModel>();
            RemoveCommand = new DelegateCommand(parameter => Removed.Fire(this));
        }

        public IFilterCondition FilterCondition { get; }

        public string Label => FilterCondition.Label;

        public IEnumerable<object> ValueItems => Values;

        internal IList<FilterValueViewModel> Values { get; }

        public bool CanRemove => true;

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                Notify(nameof(IsOpen));
            }
        }

        public DelegateCommand RemoveCommand { get; }

        /// <summary>
        /// Fired by Remove; the filter group takes the entry out.
        /// </summary>
        public WeakEvent<IFilterConditionViewModel> Removed { get; set; }

        public void Reset()
        {
            resetting = true;
            Values.Where(value => value.IsSelected).ToList().ForEach(value => value.IsSelected = false);
            resetting = false;
            filterConditionManager.RemoveFilterCondition(FilterCondition);
        }

        private void OnValueSelectionChanged(Frontend.Controls.WPF.GridListView.ColumnFilters.IFilterValueViewModel changed)
        {
            if (resetting)
            {
                return;
            }

            var selected = Values.Where(value => value.IsSelected).Select(value => (IMultiSelectFilterValue)value.Value).ToList();
            if (selected.Any())
            {
                FilterCondition.SetValues(selected);
                filterConditionManager.FilterConditionSelectionChanged(FilterCondition);
            }
            else
            {
                filterConditionManager.RemoveFilterCondition(FilterCondition);
            }
        }
    }
}
