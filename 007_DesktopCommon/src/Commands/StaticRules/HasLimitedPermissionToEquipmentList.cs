/*
 * Passes when the user may edit the given equipment list type, decided once when the check is
 * constructed.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasLimitedPermissionToEquipmentList : IStaticPermissionCheck
    {
        public HasLimitedPermissionToEquipmentList(IUserPermission user, EquipmentListType listType)
        {
            this.HasPermission = user.CanEditList(listType);
        }

        public bool HasPermission { get; }
    }
}
