/*
 * Project record with identity, database location and a room-level gross/net factor, whose
 * permission checks make it read-only, and block image changes, for any non-admin user.
 */
using Infrastructure;

namespace Domain
{
    public sealed class ProjectEntity : Infrastructure.ORM.DbParametricItem, IProject, ISupportFile<ProjectFile>, ISupportFile, ISupportImage, IPermissionCheck
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Constructor { get; set; }
        public string DatabaseName { get; set; }
        public string ServerName { get; set; }
        public decimal RoomLevelGrossNetFactor { get; set; }
        
        #region IPermissionCheck
        public bool IsReadOnly(IUserPermission permission)
        {
            return !permission.IsAdmin;
        }
        #endregion

        /// <summary>
        /// Reuses IsReadOnly, so only admins may change images.
        /// </summary>
        public bool CanManipulateImage(IUserPermission userPermission)
        {
            return !IsReadOnly(userPermission);
        }
    }
}
