/*
 * Passes when the user can at least read the model store; the result is fixed at construction
 * time.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastReadModelStorePermission : IStaticPermissionCheck
    {
        public HasAtLeastReadModelStorePermission(IUserPermission user)
        {
            HasPermission = user.ModelStoreRights.HasReadPermission();
        }

        public bool HasPermission { get; }
    }
}
