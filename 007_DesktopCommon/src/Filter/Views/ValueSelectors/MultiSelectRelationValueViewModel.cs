/*
 * Wraps one entity and its display label as a selectable option in a multi-select list. Setting
 * IsSelected stores the flag, raises a property change for bindings and fires SelectionChanged
 * with this option as the argument. UnSelectCommand clears the flag through that same setter.
 */
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Notification;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class MultiSelectRelationValueViewModel : PropertyChangedImpl
    {
        private bool isSelected;
        public MultiSelectRelationValueViewModel(object entity, string label)
        {
            Entity = entity;
            Label = label;
            UnSelectCommand = new DelegateCommand(() => IsSelected = false);
            SelectionChanged = new WeakEvent<MultiSelectRelationValueViewModel>();
        }

        public WeakEvent<MultiSelectRelationValueViewModel> SelectionChanged
        {
            get;
            set;
        }

        public string Label
        {
            get;
        }

        public object Entity
        {
            get;
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            // Runs on every assignment, even one that repeats the current value, so
            // SelectionChanged listeners can receive repeated events.
            set
            {
                isSelected = value;
                Notify("IsSelected");
                SelectionChanged.Fire(this);
            }
        }

        public ICommand UnSelectCommand
        {
            get;
        }
    }
}
