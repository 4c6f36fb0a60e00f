using System;
using Desktop.Common.Commands;
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Common.ContextMenus
{
    /// <summary>
    /// A command's entry: shown when the user has the command's permissions and, unless it is
    /// always shown, when the command can run on the current selection (then it is left out
    /// rather than shown disabled). The entry carries the selection as its parameter.
    /// </summary>
    internal class CommandMenuItemDescriptor : IContextMenuItemDescriptor
    {
        private readonly IDesktopCommand command;
        private readonly object parameter;
        private readonly bool always;
        private readonly Action<ContextMenuItemViewModel> configure;

        public CommandMenuItemDescriptor(IDesktopCommand command, object parameter, bool always, Action<ContextMenuItemViewModel> configure)
        {
            this.command = command;
            this.parameter = parameter;
            this.always = always;
            this.configure = configure;
        }

        public bool ShouldShow => command.StaticPermissionChecks.HasPermissions && (always || command.CanExecute(null));

        public ContextMenuItemViewModel CreateMenuItemViewModel()
        {
            var viewModel = new ContextMenuItemViewModel(command.Title, command, parameter) { IsEnabled = command.CanExecute(null) };
            configure?.Invoke(viewModel);
            return viewModel;
        }
    }
}
