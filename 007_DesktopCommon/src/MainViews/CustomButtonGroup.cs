/*
 * A toolbar button group whose IsVisible is true while at least one of its buttons is visible. It
 * recomputes this whenever any button's visibility rules report a change and raises a
 * property-change notification each time. A group with no buttons is never visible.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Toolbar.Controls;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.Visibility;

namespace Desktop.Common.MainViews
{
    public class CustomButtonGroup : PropertyChangedImpl, ICustomButtonGroup
    {
        private bool isVisible;

        public CustomButtonGroup(string title, IEnumerable<IToolbarButtonViewModel> buttons)
        {
            Title = title;
            Buttons = buttons;

            foreach (var button in Buttons)
            {
                // These handlers are attached for the group's lifetime; nothing in this class
                // detaches them.
                button.VisibilityRules.VisibilityChanged += OnButtonVisibilityChanged;
            }

            DetermineVisibility();
        }

        public string Title { get; }

        public bool IsVisible
        {
            get => isVisible;
            private set
            {
                isVisible = value;
                // The notification fires on every assignment, even when the value is unchanged.
                Notify(nameof(IsVisible));
            }
        }

        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }

        private void OnButtonVisibilityChanged(ObjectVisibility newVisibility)
        {
            DetermineVisibility();
        }

        private void DetermineVisibility()
        {
            // The event's new visibility value is not used; each button's IsVisible is re-read
            // instead.
            IsVisible = Buttons.Any(button => button.IsVisible);
        }
    }
}
