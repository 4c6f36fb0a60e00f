using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Infrastructure.TypeDiscovery;
using Ninject;

namespace Infrastructure.Framework.Commands
{
    /// <summary>
    /// Runs a command in its own command context: every public Handle method of the
    /// <see cref="IHandleCommands"/> classes whose parameter takes the command is called (handler
    /// instances come from the kernel), then the context commits. When a handler throws, the context
    /// rolls back and the exception goes on to the caller. A command nobody handles is an error.
    /// </summary>
    public class CommandHandlerManager : ICommandHandlerManager
    {
        private readonly IKernel _kernel;
        private readonly ICommandContextManager _contextManager;
        private readonly MessageMethods _handlers;

        public CommandHandlerManager(ITypeDiscoverer typeDiscoverer, IKernel kernel, ICommandContextManager contextManager)
        {
            _kernel = kernel;
            _contextManager = contextManager;
            _handlers = new MessageMethods(typeDiscoverer.FindMultiple<IHandleCommands>(), "Handle");
        }

        public void Handle(ICommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));

            var methods = _handlers.For(command.GetType()).ToList();
            if (methods.Count == 0)
            {
                throw new InvalidOperationException($"No command handler for {command.GetType().FullName}");
            }

            var context = _contextManager.EstablishForCommand(command);
            try
            {
                foreach (var method in methods)
                {
                    _handlers.Invoke(method, _kernel.Get(method.DeclaringType), command);
                }
                context.Commit();
            }
            catch
            {
                context.Rollback();
                throw;
            }
            finally
            {
                context.Dispose();
                CommandContextManager.ResetContext();
            }
        }
    }

    /// <summary>
    /// The public one-parameter methods of a given name on a set of classes, by message type.
    /// </summary>
    public class MessageMethods
    {
        private readonly List<MethodInfo> _methods;

        public MessageMethods(IEnumerable<Type> types, string name)
        {
            _methods = types
                .Where(t => t.IsClass && !t.IsAbstract)
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                .Where(m => m.Name == name && m.GetParameters().Length == 1)
                .ToList();
        }

        public IEnumerable<MethodInfo> For(Type messageType) =>
            _methods.Where(m => m.GetParameters()[0].ParameterType.IsAssignableFrom(messageType));

        public void Invoke(MethodInfo method, object target, object message)
        {
            try
            {
                method.Invoke(target, new[] { message });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
