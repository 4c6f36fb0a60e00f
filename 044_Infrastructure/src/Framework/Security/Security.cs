using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Commands;
using Infrastructure.TypeDiscovery;
using Ninject;

namespace Infrastructure.Framework.Security
{
    /// <summary>
    /// A rule an actor must pass to act on a securable.
    /// </summary>
    public interface ISecurityRule
    {
        string Description { get; }
        bool IsAuthorized(object securable);
    }

    /// <summary>
    /// The current user as a security actor: authorized when every rule added to it passes.
    /// </summary>
    public class UserSecurityActor
    {
        private readonly List<ISecurityRule> rules = new List<ISecurityRule>();

        public void AddRule(ISecurityRule rule) => rules.Add(rule);

        /// <summary>The descriptions of the rules that refuse the securable.</summary>
        public IEnumerable<string> Refusals(object securable) =>
            rules.Where(r => !r.IsAuthorized(securable)).Select(r => r.Description).ToList();
    }

    /// <summary>
    /// The objects of one type that are secured, and the actors that must authorize them.
    /// </summary>
    public class TypeSecurable
    {
        private readonly Type type;
        private readonly List<UserSecurityActor> actors = new List<UserSecurityActor>();

        public TypeSecurable(Type type)
        {
            this.type = type;
        }

        public UserSecurityActor User()
        {
            var actor = new UserSecurityActor();
            actors.Add(actor);
            return actor;
        }

        public bool CanAuthorize(object securable) => type.IsInstanceOfType(securable);

        public IEnumerable<string> Refusals(object securable) => actors.SelectMany(a => a.Refusals(securable));
    }

    public class CommandSecurityTarget
    {
        private readonly List<TypeSecurable> securables;

        internal CommandSecurityTarget(List<TypeSecurable> securables)
        {
            this.securables = securables;
        }

        public TypeSecurable InstanceOf<T>(Action<TypeSecurable> configure) where T : ICommand
        {
            var securable = new TypeSecurable(typeof(T));
            securables.Add(securable);
            configure?.Invoke(securable);
            return securable;
        }
    }

    public class HandlingSecurityAction
    {
        private readonly List<TypeSecurable> securables;

        internal HandlingSecurityAction(List<TypeSecurable> securables)
        {
            this.securables = securables;
        }

        public CommandSecurityTarget Commands() => new CommandSecurityTarget(securables);
    }

    public class SecurityDescriptorBuilder
    {
        internal readonly List<TypeSecurable> Securables = new List<TypeSecurable>();

        public HandlingSecurityAction Handling() => new HandlingSecurityAction(Securables);
    }

    /// <summary>
    /// Declares, through When.Handling().Commands().InstanceOf&lt;T&gt;(...), who may handle which commands.
    /// </summary>
    public interface ISecurityDescriptor
    {
        IEnumerable<string> Authorize(object securable);
    }

    public abstract class BaseSecurityDescriptor : ISecurityDescriptor
    {
        protected BaseSecurityDescriptor()
        {
            When = new SecurityDescriptorBuilder();
        }

        public SecurityDescriptorBuilder When { get; }

        public IEnumerable<string> Authorize(object securable) =>
            When.Securables.Where(s => s.CanAuthorize(securable)).SelectMany(s => s.Refusals(securable)).ToList();
    }

    /// <summary>
    /// Authorizes a command against every discovered security descriptor; the result is the
    /// descriptions of the refusing rules (none: authorized).
    /// </summary>
    public interface ICommandSecurityManager
    {
        IEnumerable<string> Authorize(ICommand command);
    }

    public class CommandSecurityManager : ICommandSecurityManager
    {
        private readonly IKernel kernel;
        private readonly List<Type> descriptors;

        public CommandSecurityManager(ITypeDiscoverer typeDiscoverer, IKernel kernel)
        {
            this.kernel = kernel;
            descriptors = typeDiscoverer.FindMultiple<ISecurityDescriptor>().Where(t => t.IsClass && !t.IsAbstract).ToList();
        }

        public IEnumerable<string> Authorize(ICommand command) =>
            descriptors.SelectMany(t => ((ISecurityDescriptor)kernel.Get(t)).Authorize(command)).ToList();
    }
}
