using Desktop.Common.Commands;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A two-state button of the Midafen window: the icon of the given group follows the
    /// command's state (the pressed icon while IsPressed, else the unpressed one).
    /// </summary>
    public class RefreshableIconToolbarButtonViewModel : ToggleRefreshableIconToolbarButtonViewModel
    {
        public RefreshableIconToolbarButtonViewModel(Desktop.Common.Notification.Mediator scope, ITwoStateCommand command, string iconGroup, string pressedIcon, string unpressedIcon)
            : base(scope, command, iconGroup, pressedIcon, unpressedIcon)
        {
        }
    }
}
