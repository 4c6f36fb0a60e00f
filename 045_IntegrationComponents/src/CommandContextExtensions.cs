/*
 * Lets callers raise an event through any ICommandContext. The event is forwarded only when the
 * object is the concrete CommandContext; for any other implementation it is silently ignored.
 */
namespace Integration.Components
{
    using Infrastructure.Framework.Commands;
    using Infrastructure.Framework.Events;

    public static class CommandContextExtensions
    {
        public static void Raise(this ICommandContext commandContext, IEvent @event)
        {
            var context = (commandContext as CommandContext);
            
            if (context != null)
            {
                context.Raise(@event);
            }
        }
    }
}
