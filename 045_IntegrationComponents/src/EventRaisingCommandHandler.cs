using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Events;

namespace Integration.Components
{
    /// <summary>
    /// Generic infrastructure class to define event raising behaviour for command handlers
    /// </summary>
    public abstract class EventRaisingCommandHandler : IHandleCommands
    {
        private readonly ICommandContextManager _contextManager;

        protected EventRaisingCommandHandler(ICommandContextManager contextManager)
        {
            this._contextManager = contextManager;
        }

        /// <summary>
        /// The event joins the context current at the time of the call, so it is committed with
        /// that command.
        /// </summary>
        protected virtual void Raise(IEvent @event)
        {
            _contextManager.GetCurrent().Raise(@event);
        }
    }
}
