/*
 * Settings menu item with group and item titles, the permission checks it needs and the command it
 * runs.
 */
using System.Windows.Input;
using Desktop.Common.Commands;

namespace Galtenix.Client.Shell.Backdoor.ViewModels
{
    interface ISettingsMenuItemViewModel
    {
        string GroupTitle { get; set; }
        string Title { get; set; }
        StaticPermissionChecks StaticPermissionChecks { get; }
        ICommand Command { get; }
    }
}
