/*
 * Shows a two-state command as a toolbar button whose Image swaps between two image files. The
 * constructor picks the starting image from the command's current state, and each IsPressed change
 * the command reports re-raises IsPressed and swaps Image again.
 */
using System.ComponentModel;
using Desktop.Common.Commands;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A two-state button of the Midafen window shown with an image file: the pressed image while
    /// the command IsPressed, else the unpressed one.
    /// </summary>
    public class RefreshableToolbarButtonViewModel : ToolbarButtonViewModel
    {
        private readonly ITwoStateCommand command;
        private readonly string pressedImage;
        private readonly string unpressedImage;

        public RefreshableToolbarButtonViewModel(Desktop.Common.Notification.Mediator scope, ITwoStateCommand command, string pressedImage, string unpressedImage)
            : base(scope, command)
        {
            this.command = command;
            this.pressedImage = pressedImage;
            this.unpressedImage = unpressedImage;
            // Set here because no command change has been reported yet.
            Image = IsPressed ? pressedImage : unpressedImage;
        }

        /// <summary>
        /// A null command counts as not pressed, so the unpressed image shows.
        /// </summary>
        public bool IsPressed => command != null && command.IsPressed;

        protected override void OnCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base keeps Title in step with the command.
            base.OnCommandPropertyChanged(sender, e);
            if (e.PropertyName == nameof(ITwoStateCommand.IsPressed))
            {
                OnPropertyChanged(nameof(IsPressed));
                Image = IsPressed ? pressedImage : unpressedImage;
            }
        }
    }
}
