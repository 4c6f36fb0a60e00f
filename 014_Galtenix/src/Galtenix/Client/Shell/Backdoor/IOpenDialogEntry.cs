/*
 * Describes a dialog entry with its title, help text, required permission level and permission
 * group (room or equipment), plus the action that opens it.
 */
using Domain;

namespace Galtenix.Client.Shell.Backdoor
{
    enum PermissionGroup
    {
        ROOM,
        EQUIPMENT
    }

    interface IOpenDialogEntry
    {
        string Title { get; }
        string HelpText { get; }
        PermissionLevel PermissionLevel { get; set; }
        PermissionGroup PermissionGroup { get; set; }

        void OpenDialog();
    }
}
