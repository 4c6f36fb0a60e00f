/*
 * Turns a desktop command into a context menu item, using the command's Title, read once here, as
 * its label.
 */
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Common.Commands
{
    public class DesktopContextMenuItemViewModel : ContextMenuItemViewModel
    {
        public DesktopContextMenuItemViewModel(IDesktopCommand command) : base(command.Title, command) { }
    }
}
