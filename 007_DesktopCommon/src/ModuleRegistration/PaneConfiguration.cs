/*
 * Pairs a pane type with permission checks and an availability delegate; IsAvailable is true only
 * when every required permission passes and the delegate returns true.
 */
namespace Desktop.Common.ModuleRegistration
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Commands;

    #endregion

    public class PaneConfiguration
    {
        public PaneConfiguration(Type paneType, Func<bool> isAvailableFunc = null, params IStaticPermissionCheck[] requiredPermissions)
        {
            this.PaneType = paneType;
            this.RequiredPermissions = requiredPermissions;
            // A null delegate becomes one that always returns true, so availability then rests on
            // the permissions alone.
            this.AvailabilityFunc = isAvailableFunc ?? (() => true);
        }

        public Type PaneType { get; }

        public IEnumerable<IStaticPermissionCheck> RequiredPermissions { get; }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the availability delegate is not called when a
        /// permission check fails.
        /// </summary>
        public bool IsAvailable => this.HasPermission && this.AvailabilityFunc();

        /// <summary>
        /// All over an empty set is true, so a pane given no permissions is gated only by its
        /// delegate.
        /// </summary>
        private bool HasPermission => this.RequiredPermissions.All(permission => permission.HasPermission);

        private Func<bool> AvailabilityFunc { get; }
    }
}
