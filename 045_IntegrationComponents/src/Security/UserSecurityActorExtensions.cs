/*
 * Adds a command predicate rule to a security actor and returns the same actor, so calls can be
 * chained fluently.
 */
using System;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Security;

namespace Integration.Components.Security
{
    public static class UserSecurityActorExtensions
    {
        public static UserSecurityActor Can(this UserSecurityActor securityActor, Func<ICommand, bool> commandFunc)
        {
            securityActor.AddRule(new CommandPredicateRule(commandFunc));
            return securityActor;
        }
    }
}
