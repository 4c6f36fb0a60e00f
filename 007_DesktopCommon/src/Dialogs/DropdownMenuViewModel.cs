/*
 * Holds a dropdown whose items, label and display path are fixed at construction; only the
 * selection changes afterwards. Each real change of the selection first notifies bindings and then
 * raises SelectionChanged.
 */
using System;
using System.Collections.Generic;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// A labelled dropdown inside a dialog: its options (shown through DisplayMemberPath) and the
    /// picked one; picking another raises SelectionChanged with the old and the new option.
    /// </summary>
    public class DropdownMenuViewModel : ViewModelBase
    {
        private object dropdownSelection;

        public DropdownMenuViewModel(IList<object> items, object selection, string displayMemberPath, string label)
        {
            Items = items;
            // Written to the field, not the property, so the starting selection raises neither a
            // notification nor SelectionChanged.
            dropdownSelection = selection;
            DisplayMemberPath = displayMemberPath;
            Label = label;
        }

        public event EventHandler<DropdownMenuSelectionChangedEventArgs> SelectionChanged;

        public IList<object> Items { get; }

        public string DisplayMemberPath { get; }

        public string Label { get; }

        public object DropdownSelection
        {
            get => dropdownSelection;
            set
            {
                // Equals decides whether anything changed, so setting the same option again, or
                // null over null, raises nothing.
                if (Equals(dropdownSelection, value))
                    return;
                // Captured before the field is overwritten, so the event args can carry both the
                // previous and the new option.
                var oldValue = dropdownSelection;
                dropdownSelection = value;
                Notify(nameof(DropdownSelection));
                SelectionChanged?.Invoke(this, new DropdownMenuSelectionChangedEventArgs(oldValue, value));
            }
        }
    }

    public class DropdownMenuSelectionChangedEventArgs : EventArgs
    {
        public DropdownMenuSelectionChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
