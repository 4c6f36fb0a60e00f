/*
 * Derives permission answers for any IUserPermission from its rights properties and
 * per-responsibility checks. The equipment-list checks combine the list's responsibilities with
 * the derived EquipmentRights.
 */
using System.Linq;

namespace Domain
{
    public static class UserPermissionExtensions
    {
        public static bool CanCreateAndDeleteChangeLists( this IUserPermission userPermission )
        {
            return userPermission.RoomRights.HasLimitedPermission() || userPermission.EquipmentRights.HasLimitedPermission();
        }

        public static bool HasNoResponsibilityPermissionsStricterThan( this IUserPermission userPermission,
            EquipmentListType listType, PermissionLevel permission )
        {
            // Fails as soon as one responsibility of the list lacks the level; an empty list goes
            // straight to the EquipmentRights check.
            if (listType.Responsibilities.Any( resp => !userPermission.HasResponsibilityPermission( resp, permission ) ))
            {
                return false;
            }

            return userPermission.EquipmentRights.HasAtLeast( permission );
        }

        public static bool CanSeeEquipmentList( this IUserPermission userPermission, EquipmentListType listType )
        {
            // Lists with responsibilities need Read on at least one of them. Only lists without
            // any use EquipmentRights, which is then not checked alongside the responsibilities.
            if (listType.Responsibilities.Any())
            {
                return userPermission.HasAtLeastOneResponsibilityPermissionEqualTo( listType, PermissionLevel.Read );
            }
            return userPermission.EquipmentRights.HasAtLeast( PermissionLevel.Read );
        }

        public static bool HasAtLeastOneResponsibilityPermissionEqualTo( this IUserPermission userPermission, EquipmentListType listType, PermissionLevel permission )
        {
            return listType.Responsibilities.Any( resp => userPermission.HasResponsibilityPermission( resp, permission ) );
        }

        /// <summary>
        /// Editing a note needs only Read on the relevant rights and is refused to guests.
        /// </summary>
        public static bool CanEditArticleNote( this IUserPermission userPermission ) => userPermission.EquipmentRights.HasReadPermission() && !userPermission.IsGuest;

        public static bool CanEditRoomNote( this IUserPermission userPermission ) => userPermission.RoomRights.HasReadPermission() && !userPermission.IsGuest;
    }
}
