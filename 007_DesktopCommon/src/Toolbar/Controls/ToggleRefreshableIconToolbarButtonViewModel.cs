using System.ComponentModel;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A toolbar button over a two-state command whose icon follows the command's state: the
    /// pressed icon while IsPressed, else the unpressed one.
    /// </summary>
    public class ToggleRefreshableIconToolbarButtonViewModel : ToolbarButtonViewModel
    {
        private readonly ITwoStateCommand command;
        private readonly string pressedIcon;
        private readonly string unpressedIcon;

        public ToggleRefreshableIconToolbarButtonViewModel(Mediator scope, ITwoStateCommand command, string pressedIcon, string unpressedIcon, CanExecuteThread canExecuteThread = CanExecuteThread.UI)
            : base(scope, command, pressedIcon, string.Empty, canExecuteThread)
        {
            this.command = command;
            this.pressedIcon = pressedIcon;
            this.unpressedIcon = unpressedIcon;
        }

        /// <summary>
        /// The Midafen window's form: the window's scope, then the icon group and the two icons of
        /// that group; the button follows the command's own scope.
        /// </summary>
        public ToggleRefreshableIconToolbarButtonViewModel(Desktop.Common.Notification.Mediator scope, ITwoStateCommand command, string iconGroup, string pressedIcon, string unpressedIcon)
            : this(command?.Scope, command, pressedIcon, unpressedIcon)
        {
            IconGroup = iconGroup;
        }

        public override string Icon => command != null && command.IsPressed ? pressedIcon : unpressedIcon;

        public bool IsPressed => command != null && command.IsPressed;

        protected override void OnCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnCommandPropertyChanged(sender, e);
            if (e.PropertyName == nameof(ITwoStateCommand.IsPressed))
            {
                OnPropertyChanged(nameof(IsPressed));
                RefreshImages();
            }
        }
    }
}
