/*
 * Combines plain permission checks into one static check that passes when any of them does,
 * re-evaluated on each read; with no checks it reports false. The enumerable constructor copies
 * its input, while the params constructor keeps the given array.
 */
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Commands.StaticRules
{
    public sealed class HasOneOfPermission : IStaticPermissionCheck
    {
        private readonly IPermissionCheck[] permissions;

        public HasOneOfPermission(IEnumerable<IPermissionCheck> permissions)
        {
            this.permissions = permissions.ToArray();
        }

        public HasOneOfPermission(params IPermissionCheck[] permissions)
        {
            this.permissions = permissions;
        }

        public bool HasPermission
        {
            get { return this.permissions.Any(p => p.HasPermission); }
        }
    }
}
