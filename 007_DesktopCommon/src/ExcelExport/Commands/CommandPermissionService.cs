/*
 * Decides whether a user may edit an export. The answer is false for a null export; otherwise it
 * is true when the export is new, the user is an administrator, or the user created it.
 */
using System;
using Domain;

namespace Desktop.Common.ExcelExport.Commands
{
    public static class CommandPermissionService
    {
        public static bool CanEditExport(Domain.ExcelExport export, IUser user)
        {
            if (export == null)
            {
                return false;
            }

            var isNew = export.IsNew;
            var isAdmin = user.IsAdmin;
            var belongsToUser = IsExportBelongsToUser(export, user);

            return isNew || isAdmin || belongsToUser;
        }

        private static bool IsExportBelongsToUser(Domain.ExcelExport export, IUser user)
        {
            // The usernames are compared ignoring case; a missing creator or a missing username
            // counts as not owned.
            return export.CreatedBy != null && export.CreatedBy.Username != null && export.CreatedBy.Username.Equals(user.UserName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
