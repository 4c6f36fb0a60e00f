/*
 * Filters a column by any number of values picked from a fixed list, with a text box that narrows
 * the visible list. Selection flows from each value's SelectionChanged event into SelectedValues.
 * Every change to that collection either applies the current selection or clears the filter when
 * nothing is left. The operator is not used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Infrastructure;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class MultiSelectFilterViewmodel : ColumnFilterViewModel
    {
        private string textFilter;

        public MultiSelectFilterViewmodel(
            IEnumerable<object> filters, 
            string stringId,
            string label,
            AttributeType type,
            IEnumerable<IFilterValueViewModel> possibleValues,
            IEnumerable<ColumnFilterConditionOperator> operators)
            : base(filters, stringId, label, type, operators)
        {
            // The possible values are copied into an owned collection that backs the filtered
            // view.
            InternalPossibleValues = new ObservableCollection<IFilterValueViewModel>(possibleValues);
            SelectedValues = new ObservableCollection<IFilterValueViewModel>();
            SelectedValues.CollectionChanged += SelectedValuesOnCollectionChanged;

            PossibleValues = CollectionViewSource.GetDefaultView(InternalPossibleValues);
            // Set before the Filter predicate is assigned, so the predicate never sees a null
            // TextFilter. The setter refreshes PossibleValues, which must already exist.
            TextFilter = string.Empty;
            // Case-insensitive substring match on Label, e.g. text "ab" keeps "Cab" and "ABC".
            PossibleValues.Filter = value => ((IFilterValueViewModel) value).Label.ToUpperInvariant().Contains(TextFilter.ToUpperInvariant());
            foreach (var filterValueViewModel in InternalPossibleValues)
            {
                filterValueViewModel.SelectionChanged += OnFilterValueSelectionChanged;
            }
        }

        public ICollectionView PossibleValues { get; }

        public ObservableCollection<IFilterValueViewModel> SelectedValues { get; }

        public string TextFilter
        {
            get { return textFilter; }
            set
            {
                textFilter = value;
                Notify("TextFilter");
                PossibleValues.Refresh();
            }
        }

        private ObservableCollection<IFilterValueViewModel> InternalPossibleValues { get; }

        public override string Value()
        {
            // Joins the values with commas. A null Value gives an empty entry, e.g. "1,,3".
            return string.Join(",", SelectedValues.Select(x => x.Value?.ToString()));
        }

        protected override void OnClear()
        {
            TextFilter = string.Empty;
            // Iterates over a copy because deselecting can remove items from SelectedValues
            // through OnFilterValueSelectionChanged while the loop runs.
            var filtersToClear = SelectedValues.ToList();
            foreach (var filterValueVm in filtersToClear)
            {
                filterValueVm.IsSelected = false;
            }

            // The Reset this raises calls Clear(false), which the base isClearing guard ignores.
            SelectedValues.Clear();
        }

        protected override bool ShouldUpdateSearchImmediately()
        {
            return true;
        }

        protected override void OnCurrentOperatorChanged()
        {
        }

        private void OnFilterValueSelectionChanged(IFilterValueViewModel value)
        {
            if (value.IsSelected)
            {
                SelectedValues.Add(value);
            }
            else
            {
                SelectedValues.Remove(value);
            }
        }

        private void SelectedValuesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // A Remove that empties the collection clears the filter. Replace and Move fall
            // through the switch and change nothing.
            if (SelectedValues.IsNullOrEmpty() && args.Action == NotifyCollectionChangedAction.Remove)
            {
                OnAllItemsRemoved();
                return;
            }

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnItemAdded();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnItemRemoved();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    OnAllItemsRemoved();
                    break;
            }
        }

        private void OnAllItemsRemoved()
        {
            Clear(false);
        }

        private void OnItemAdded()
        {
            // Passes a deferred query over SelectedValues, not a snapshot, so it reflects the
            // selection at the time it is enumerated.
            Apply(SelectedValues.Select(vm => vm.Value));
        }

        private void OnItemRemoved()
        {
            if (SelectedValues.IsNullOrEmpty())
            {
                Clear(false);
                return;
            }

            Apply(SelectedValues.Select(value => value.Value));
        }
    }
}
