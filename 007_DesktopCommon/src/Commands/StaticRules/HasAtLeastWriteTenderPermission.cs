/*
 * Passes when the user has write rights on tenders, captured once when the check is created.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastWriteTenderPermission : IStaticPermissionCheck
    {
        public HasAtLeastWriteTenderPermission(IUserPermission userPermission)
        {
            this.HasPermission = userPermission.TenderRights.HasWritePermission();
        }

        public bool HasPermission { get; }
    }
}
