/*
 * Shared base for one column's filter: it keeps the chosen condition operator, an active flag and
 * a clear command, and reports changes through two weak events. Subclasses call Apply with
 * whatever value their UI produced, which marks the filter active and fires FilterApplied. Clear
 * marks it inactive, lets the subclass reset its own state through OnClear, then fires
 * FilterCleared. Subclass setters call Clear themselves, so Clear guards against re-entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Infrastructure;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public abstract class ColumnFilterViewModel : PropertyChangedImpl, IColumnFilterViewModel
    {
        private bool isActive;
        private bool isClearing;
        private ColumnFilterConditionOperator currentOperator;

        protected abstract void OnClear();

        protected abstract bool ShouldUpdateSearchImmediately();

        protected abstract void OnCurrentOperatorChanged();
        
        protected ColumnFilterViewModel(IEnumerable<object> filters, string stringId, string label, AttributeType type, IEnumerable<ColumnFilterConditionOperator> operators)
        {
            StringId = stringId;
            Name = label;
            Label = label + ": ";
            Type = type;
            Operators = operators;
            Filters = filters;
            FilterApplied = new WeakEvent<IColumnFilterViewModel, object>();
            FilterCleared = new WeakEvent<IColumnFilterViewModel>();

            // First() throws on an empty sequence, so every filter needs at least one operator.
            // The first one is also the value Clear(true) resets to.
            currentOperator = Operators.First();
            isClearing = false;
            ClearCommand = new DelegateCommand(OnClearCommandExecute);
        }

        public WeakEvent<IColumnFilterViewModel, object> FilterApplied { get; set; }

        public WeakEvent<IColumnFilterViewModel> FilterCleared { get; set; }

        public string StringId { get; }

        public string Label { get; }

        public string Name { get; set; }

        public AttributeType Type { get; }

        public IEnumerable<object> Filters { get; }

        public IEnumerable<ColumnFilterConditionOperator> Operators { get; }

        public ColumnFilterConditionOperator CurrentOperator
        {
            get { return currentOperator; }
            set
            {
                if (currentOperator == value)
                {
                    return;
                }
                currentOperator = value;
                // The field already holds the new operator here, so the subclass decides based on
                // it. The UI is notified either way.
                if (ShouldUpdateSearchImmediately())
                {
                    OnCurrentOperatorChanged();
                }

                Notify("CurrentOperator");
            }
        }

        public System.Windows.Input.ICommand ClearCommand { get; }

        public bool IsActive
        {
            get { return isActive; }

            private set
            {
                isActive = value;
                Notify("IsActive");
            }
        }
        
        public virtual string Value()
        {
            return string.Empty;
        }

        public void Apply(object value)
        {
            IsActive = true;
            FilterApplied.Fire(this, value);
        }

        public void Clear(bool resetOperator)
        {
            // Every OnClear shown resets properties whose setters call Clear(false) again. This
            // flag turns those nested calls into no-ops, so OnClear and FilterCleared run once per
            // outer clear.
            if (isClearing)
            {
                return;
            }
            isClearing = true;
            if (resetOperator)
            {
                CurrentOperator = Operators.First();
            }

            IsActive = false;
            OnClear();
            FilterCleared.Fire(this);
            isClearing = false;
        }

        private void OnClearCommandExecute(object unused)
        {
            Clear(true);
        }
    }
}
