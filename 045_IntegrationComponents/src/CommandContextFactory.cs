/*
 * Builds a new CommandContext for each command it is given. Each context is bound to the execution
 * context that is current at the moment of building, and to one shared event stream coordinator.
 * The overload that takes a saga always throws NotSupportedException, so saga-driven commands
 * cannot get a context from this factory.
 */
using System;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Events;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Sagas;

namespace Integration.Components
{
    public class CommandContextFactory : ICommandContextFactory
    {
        private readonly IExecutionContextManager _executionContextManager;
        private readonly IUncommittedEventStreamCoordinator _uncommittedEventStreamCoordinator;

        public CommandContextFactory(IExecutionContextManager executionContextManager, IUncommittedEventStreamCoordinator uncommittedEventStreamCoordinator)
        {
            _executionContextManager = executionContextManager;
            _uncommittedEventStreamCoordinator = uncommittedEventStreamCoordinator;
        }

        public ICommandContext Build(ICommand command)
        {
            // The execution context is read from the manager on every call, not stored once, so
            // each command gets whatever context is current when it is built.
            return new CommandContext(command, _executionContextManager.Current, _uncommittedEventStreamCoordinator);
        }

        public ICommandContext Build(ISaga saga, ICommand command)
        {
             throw new NotSupportedException("Saga is not supported in galteNix");
        }
    }
}
