/*
 * Creates commands by resolving them from the injected container, so each command receives its
 * dependencies from the container's bindings.
 */
using Infrastructure.Framework.Execution;

namespace Desktop.Common.Commands
{
    public sealed class CommandFactory : CommandFactoryBase
    {
        private readonly IContainerGet container;

        public CommandFactory(IContainerGet container)
        {
            this.container = container;
        }

        protected override TCommand OnCreate<TCommand>()
        {
            return this.container.Get<TCommand>();
        }
    }
}
