/*
 * Works out once, when it is built, whether the given user may edit the given equipment list type,
 * and exposes that answer as a fixed permission check.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasWritePermissionToEquipmentList : IStaticPermissionCheck
    {
        public HasWritePermissionToEquipmentList( IUserPermission user, EquipmentListType listType )
        {
            this.HasPermission = user.CanEditList(listType);
        }

        public bool HasPermission { get; }
    }
}
