using System;

namespace Infrastructure.Framework.Commands
{
    /// <summary>
    /// Keeps one context per thread; establishing for the command already current returns its context.
    /// Disposing the context through <see cref="ResetContext"/> clears it.
    /// </summary>
    public class CommandContextManager : ICommandContextManager
    {
        [ThreadStatic]
        private static ICommandContext _current;

        private readonly ICommandContextFactory _factory;

        public CommandContextManager(ICommandContextFactory factory)
        {
            _factory = factory;
        }

        public bool HasCurrent => _current != null;

        public ICommandContext GetCurrent()
        {
            if (_current == null)
            {
                throw new InvalidOperationException("No command context is established on this thread");
            }
            return _current;
        }

        public ICommandContext EstablishForCommand(ICommand command)
        {
            if (_current == null || !ReferenceEquals(_current.Command, command))
            {
                _current = _factory.Build(command);
            }
            return _current;
        }

        public static void ResetContext()
        {
            _current = null;
        }
    }
}
