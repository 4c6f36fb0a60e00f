/*
 * Tests the permission aggregates that desktop commands use, with a stub check whose answer can be
 * set. StaticPermissionChecks needs every check to pass and StaticAnyPermissionCheck needs one.
 * HasOneOfPermission combines its checks each time it is read, not when it is built.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Xunit;

namespace Galtenix.Tests.Desktop
{
    /// <summary>The permission gate of every desktop command (DesktopCommand.CanExecute reads StaticPermissionChecks).</summary>
    public class PermissionCheckTests
    {
        /// <summary>
        /// The answer can be flipped after the aggregates that hold this check are built.
        /// </summary>
        private class Check : IStaticPermissionCheck
        {
            public Check(bool value) => HasPermission = value;
            public bool HasPermission { get; set; }
        }

        [Fact]
        public void All_checks_must_pass_any_check_may_pass_and_empty_sets_differ()
        {
            // An empty all-of set grants permission, while an empty any-of set denies it.
            Assert.True(new StaticPermissionChecks().HasPermissions);
            Assert.False(new StaticAnyPermissionCheck().HasPermissions);
            Assert.False(new StaticPermissionChecks { new Check(true), new Check(false) }.HasPermissions);
            Assert.True(new StaticAnyPermissionCheck { new Check(false), new Check(true) }.HasPermissions);
        }

        [Fact]
        public void One_of_permission_is_evaluated_on_each_read_and_copies_a_sequence()
        {
            var check = new Check(false);
            var list = new List<IPermissionCheck> { check };
            // Built from a list, it keeps its own copy. Clearing the list afterwards does not
            // empty it, and the flipped check is seen on the next read.
            var fromList = new HasOneOfPermission(list);
            var fromParams = new HasOneOfPermission(check);
            Assert.False(fromList.HasPermission);

            check.HasPermission = true;
            list.Clear();

            Assert.True(fromList.HasPermission);
            Assert.True(fromParams.HasPermission);
            // With no checks at all it grants nothing.
            Assert.False(new HasOneOfPermission().HasPermission);
            // InNewList wraps a single check in a new list of one element.
            Assert.Single(check.InNewList());
        }
    }
}
