/*
 * Security rule that authorizes by running a caller-supplied predicate on the securable cast to
 * ICommand.
 */
using System;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Security;

namespace Integration.Components.Security
{
    public class CommandPredicateRule : ISecurityRule
    {
        private readonly Func<ICommand, bool> _predicate;

        public string Description
        {
            get { return "Can"; }
        }

        public CommandPredicateRule(Func<ICommand, bool> predicate)
        {
            _predicate = predicate;
        }

        public bool IsAuthorized(object securable)
        {
            // A null predicate denies access; a securable that is not a command reaches the
            // predicate as null.
            return _predicate != null && _predicate(securable as ICommand);
        }
    }
}
