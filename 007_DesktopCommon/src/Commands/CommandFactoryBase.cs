/*
 * Shared factory entry point for commands. Both Create overloads end in the derived OnCreate, and
 * the overload with initFunc runs it on the new instance before returning that instance.
 */
using System;
using Frontend.Infrastructure.Commands;

namespace Desktop.Common.Commands
{
    public abstract class CommandFactoryBase : ICommandFactory
    {
        public TCommand Create<TCommand>()
            where TCommand : CommandBase
        {
            return OnCreate<TCommand>();
        }

        public TCommand Create<TCommand>(Action<TCommand> initFunc)
            where TCommand : CommandBase
        {
            TCommand instance = Create<TCommand>();
            initFunc(instance);

            return instance;
        }

        protected abstract TCommand OnCreate<TCommand>();
    }
}
