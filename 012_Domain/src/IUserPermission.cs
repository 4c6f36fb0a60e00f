using System.Collections.Generic;

namespace Domain
{
    /// <summary>
    /// A read-only collection of a users permissions
    /// </summary>
    public interface IUserPermission
    {
        /// <summary>
        /// Read-only view of what the user may do in each area of the system.
        /// </summary>
        bool IsAdmin { get; }
        bool IsAddonAdmin { get; }
        bool IsGuest { get; }
        /// <summary>
        /// Each area has its own level; lower enum values grant more, with Error at zero.
        /// </summary>
        PermissionLevel EquipmentRights { get; }
        PermissionLevel DefaultEquipmentRights { get; }
        PermissionLevel FirmRights { get; }
        PermissionLevel RoomRights { get; }
        PermissionLevel SystemRights { get; }
        PermissionLevel TenderRights { get; }
        PermissionLevel ConsignationRights { get; }
        PermissionLevel AdmRights { get; }
        PermissionLevel ConditionRights { get; }
        PermissionLevel IfcRights { get; }
        PermissionLevel ModelStoreRights { get; }
        PermissionLevel RoomSurfaceTreatmentRights { get; }
        PermissionLevel TdbRights { get; }
        PermissionLevel ItsRights { get; }
        /// <summary>
        /// When true, only the flags in ArticleSpecificationFlags apply to this user.
        /// </summary>
        bool IsArticleSpecificationFlagRestricted { get; }
        IEnumerable<string> ArticleSpecificationFlags { get; }
        /// <summary>
        /// When true, only the flags in RdsFlags apply to this user.
        /// </summary>
        bool IsRDSFlagRestricted { get; }
        IEnumerable<string> RdsFlags { get; }
        bool CanSeePrice { get; }
        /// <summary>
        /// Check if user has permission to edit a equipmentlist by type
        /// </summary>
        /// <param name="type">the type of list to verify for</param>
        /// <returns>Returns TRUE if user has access to edit</returns>
        bool CanEditList(EquipmentListType type);
        /// <summary>
        /// Checks one responsibility appcode against the requested level.
        /// </summary>
        bool HasResponsibilityPermission(string responsibility, PermissionLevel requestedPermission);
    }
}
