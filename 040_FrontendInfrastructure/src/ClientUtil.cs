namespace Frontend.Infrastructure {
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;

    public static class ClientUtil {
        /// <summary>
        /// Find out whether we have write permission to a directory. Source can be found here: 
        /// http://stackoverflow.com/questions/1410127/c-sharp-test-if-user-has-write-access-to-a-folder
        /// see AuthorizationRuleCollection
        /// </summary>
        public static bool HasWritePermissionOnDir(string path) {
            // A null path or a missing folder gives false instead of throwing.
            if (path == null || !Directory.Exists(path)) {
                return false;
            }
            try {
                var writeAllow = false;
                var writeDeny = false;
                DirectorySecurity accessControlList = Directory.GetAccessControl(path);
                if (accessControlList == null) {
                    return false;
                }

                var accessRules = accessControlList.GetAccessRules(true, true, typeof(SecurityIdentifier));
                if (accessRules == null) {
                    return false;
                }

                var currentUser = WindowsIdentity.GetCurrent();
                foreach (FileSystemAccessRule rule in accessRules) {
                    if (!rule.IdentityReference.Equals(currentUser.User) && (currentUser.Groups == null || !currentUser.Groups.Contains(rule.IdentityReference))) {
                        continue;
                    }
                    // A rule counts only when it grants every bit of FileSystemRights.Write. A
                    // rule that grants just part of it is skipped.
                    if ((FileSystemRights.Write & rule.FileSystemRights) != FileSystemRights.Write) {
                        continue;
                    }
                    if (rule.AccessControlType == AccessControlType.Allow) {
                        writeAllow = true;
                    }
                    else if (rule.AccessControlType == AccessControlType.Deny) {
                        writeDeny = true;
                    }
                }
                // Rules for the current user and its groups are considered, including inherited ones. A single deny
                // rule overrides any number of allow rules.
                return writeAllow && !writeDeny;
            }
            catch (UnauthorizedAccessException) {
                return false;
            }
        }
    }
}
