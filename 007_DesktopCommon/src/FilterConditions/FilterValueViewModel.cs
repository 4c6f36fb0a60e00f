/*
 * Represents one selectable value in a column filter, pairing a raw value with its display label.
 * Setting IsSelected stores the flag, raises property change for binding and then fires
 * SelectionChanged with the item itself.
 */
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Notification;

namespace Desktop.Common.FilterConditions
{
    internal class FilterValueViewModel : PropertyChangedImpl, IFilterValueViewModel
    {
        private bool isSelected;

        public FilterValueViewModel(object value, string label)
        {
            Value = value;
            Label = label;
            SelectionChanged = new WeakEvent<IFilterValueViewModel>();
        }

        public WeakEvent<IFilterValueViewModel> SelectionChanged { get; set; }

        public object Value { get; }

        public string Label { get; }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            // Notifies and fires on every set, even when the new value equals the current one.
            set
            {
                isSelected = value;
                Notify(nameof(IsSelected));
                SelectionChanged.Fire(this);
            }
        }
    }
}
