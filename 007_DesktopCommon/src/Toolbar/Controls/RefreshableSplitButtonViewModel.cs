/*
 * Shows a toolbar split button whose contents depend on whether its provider is pressed. Refresh
 * runs once at construction and again each time the provider's pressed state changes. Each run
 * unloads the old child buttons, builds new ones from the provider's pressed or unpressed
 * commands, and copies the first child's title, the matching overlay and the visibility. The main
 * button's CanExecute and Execute are passed on to that first child.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Visibility;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A split button whose commands, icon and overlay follow the pressed state of its provider:
    /// the provider's pressed or unpressed commands fill the dropdown, the first of them runs on
    /// the main button, and the buttons are rebuilt each time the state changes.
    /// </summary>
    public class RefreshableSplitButtonViewModel : ToolbarButtonViewModel
    {
        private readonly IRefreshableSplitButtonCommandProvider provider;
        private readonly string unpressedIcon;
        private readonly string pressedIcon;
        private readonly string unpressedOverlay;
        private readonly string pressedOverlay;

        public RefreshableSplitButtonViewModel(Mediator scope, IRefreshableSplitButtonCommandProvider provider, string unpressedIcon, string pressedIcon, string unpressedOverlay, string pressedOverlay)
            : base(scope, new VisibilityRules.VisibilityRules(new IVisibilityRule[0]), CanExecuteThread.UI)
        {
            this.provider = provider;
            this.unpressedIcon = unpressedIcon;
            this.pressedIcon = pressedIcon;
            this.unpressedOverlay = unpressedOverlay;
            this.pressedOverlay = pressedOverlay;
            // The provider keeps this handler, and through it this view model, for as long as the
            // provider lives. Nothing in this class removes it.
            provider.OnIsPressedChanged += (sender, pressed) => Refresh();
            Refresh();
        }

        public IList<ToolbarButtonViewModel> Buttons { get; private set; }

        public override string Icon => provider.IsPressed() ? pressedIcon : unpressedIcon;

        /// <summary>
        /// The split button can show only while at least one child can, so an empty command list
        /// hides it.
        /// </summary>
        public override bool CanBeVisible => Buttons.Any(b => b.CanBeVisible);

        public override bool CanExecute(object parameter)
        {
            var main = Buttons.FirstOrDefault();
            // With no commands there is no main action, so the button is disabled and Execute does
            // nothing.
            return main != null && main.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            Buttons.FirstOrDefault()?.Execute(parameter);
        }

        public override void Unload()
        {
            foreach (var button in Buttons)
            {
                button.Unload();
            }
        }

        private void Refresh()
        {
            var pressed = provider.IsPressed();
            var commands = pressed ? provider.GetPressedCommands() : provider.GetUnpressedCommands();
            if (Buttons != null)
            {
                // Buttons is still null during the first Refresh from the constructor, and Unload
                // would fail on it.
                Unload();
            }

            var icon = pressed ? pressedIcon : unpressedIcon;
            // A null command list counts as empty. Every child gets the icon for the current state
            // and no title, and its CanExecute is checked on a background thread, unlike the
            // UI-thread check of the split button.
            Buttons = (commands ?? Enumerable.Empty<IDesktopCommand>()).Select(c => new ToolbarButtonViewModel(Scope, c, icon, string.Empty, CanExecuteThread.Background)).ToList();
            foreach (var button in Buttons)
            {
                // A change in any child raises the split button's own CanExecuteChanged, so the
                // main button re-queries the first child.
                button.CanExecuteChanged += (sender, args) => RaiseCanExecuteChanged();
            }

            Title = Buttons.FirstOrDefault()?.Title;
            Overlay = pressed ? pressedOverlay : unpressedOverlay;
            OnPropertyChanged(nameof(Buttons));
            OnPropertyChanged(nameof(IsVisible));
            RaiseCanExecuteChanged();
        }
    }
}
