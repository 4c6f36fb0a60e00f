/*
 * Two collections of static permission checks that differ only in how they combine results.
 * StaticAnyPermissionCheck passes when at least one check passes; StaticPermissionChecks passes
 * only when all do. Both implement IEnumerable and Add, so they can be filled with collection
 * initializers. The rules constructors copy the given sequence into a new list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Commands
{
    public class StaticAnyPermissionCheck : IEnumerable<IStaticPermissionCheck>
    {
        private readonly List<IStaticPermissionCheck> permissionChecks;

        public StaticAnyPermissionCheck()
        {
            this.permissionChecks = new List<IStaticPermissionCheck>();
        }

        public StaticAnyPermissionCheck(IEnumerable<IStaticPermissionCheck> rules)
        {
            this.permissionChecks = new List<IStaticPermissionCheck>(rules);
        }

        /// <summary>
        /// An empty StaticAnyPermissionCheck reports false.
        /// </summary>
        public bool HasPermissions => this.permissionChecks.Any(check => check.HasPermission);

        public IEnumerator<IStaticPermissionCheck> GetEnumerator()
        {
            return this.permissionChecks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IStaticPermissionCheck check)
        {
            this.permissionChecks.Add(check);
        }
    }

    public class StaticPermissionChecks : IEnumerable<IStaticPermissionCheck>
    {
        private readonly List<IStaticPermissionCheck> permissionChecks;

        public StaticPermissionChecks()
        {
            this.permissionChecks = new List<IStaticPermissionCheck>();
        }

        public StaticPermissionChecks(IEnumerable<IStaticPermissionCheck> rules)
        {
            this.permissionChecks = new List<IStaticPermissionCheck>(rules);
        }

        /// <summary>
        /// An empty StaticPermissionChecks reports true, so a command with no minimum permissions
        /// is not blocked here.
        /// </summary>
        public bool HasPermissions => this.permissionChecks.All(check => check.HasPermission);

        public IEnumerator<IStaticPermissionCheck> GetEnumerator()
        {
            return this.permissionChecks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IStaticPermissionCheck check)
        {
            this.permissionChecks.Add(check);
        }
    }
}
