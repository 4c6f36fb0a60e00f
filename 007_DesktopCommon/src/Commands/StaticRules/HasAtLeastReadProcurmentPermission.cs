/*
 * Unlike the constructor-evaluated rules, this check reads the consignation rights on every
 * access. It passes when they are Read or any higher level in the enum's order.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastReadProcurmentPermission : IStaticPermissionCheck
    {
        private readonly IUserPermission userPermission;

        public HasAtLeastReadProcurmentPermission(IUserPermission userPermission)
        {
            this.userPermission = userPermission;
        }

        public bool HasPermission => userPermission.ConsignationRights >= PermissionLevel.Read;
    }
}
