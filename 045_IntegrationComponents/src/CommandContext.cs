/*
 * Gathers the events raised while one command runs, and hands them on as a single unit when Commit
 * is called. The constructor starts an empty stream at version zero. Each Raise call gives the
 * event a running Id, advances Version and appends the event. Commit stamps the pending events
 * with the command and execution context before passing them to the coordinator. Rollback discards
 * them by starting over. Nothing is tracked or loaded from storage: the tracking members keep
 * nothing, and the read members only return the context's own state.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Domain;
using Infrastructure.Framework.Events;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.LifeCycle;

namespace Integration.Components
{
    public class CommandContext
        : ICommandContext
        , ITransaction
    {
        private UncommittedEventStream _uncommittedEvents;
        private readonly IUncommittedEventStreamCoordinator _uncommittedEventStreamCoordinator;
        /// <summary>
        /// Counts every event raised over the context's whole life. Rollback does not reset it, so
        /// event Ids keep rising after a rollback while Version starts again from zero.
        /// </summary>
        private long _eventCount;

        public CommandContext(
            ICommand command,
            IExecutionContext executionContext,
            IUncommittedEventStreamCoordinator uncommittedEventStreamCoordinator)
        {
            Command = command;
            ExecutionContext = executionContext;
            _uncommittedEventStreamCoordinator = uncommittedEventStreamCoordinator;

            InitializeEventStream();
        }

        public void Dispose()
        {
        }

        public void Commit()
        {
            // With no pending events there is nothing to stamp, so the coordinator is not called.
            if (!_uncommittedEvents.HasEvents)
            {
                return;
            }

            // The events are stamped with the command details before the execution context is
            // expanded, and only then does the coordinator receive the stream.
            _uncommittedEvents.MarkEventsWithCommandDetails(Command);
            _uncommittedEvents.ExpandExecutionContext(ExecutionContext);

            _uncommittedEventStreamCoordinator.Commit(_uncommittedEvents);
        }

        public void Rollback()
        {
            // Pending events are dropped by replacing the stream, and Version goes back to zero.
            InitializeEventStream();
        }

        private void InitializeEventStream()
        {
            // The stream is created with Guid.Empty, so it is not tied to any particular event
            // source.
            _uncommittedEvents = new UncommittedEventStream(Guid.Empty);
            Version = EventSourceVersion.Zero;
        }

        public void RegisterForTracking(IAggregateRoot aggregatedRoot)
        {
        }

        public IEnumerable<IAggregateRoot> GetObjectsBeingTracked()
        {
            yield break;
        }

        /// <summary>
        /// Ignores both arguments' contents except the id. It builds a new CommittedEventStream
        /// rather than reading stored events.
        /// </summary>
        public CommittedEventStream GetCommittedEventsFor(System.Diagnostics.Tracing.EventSource eventSource, Guid eventSourceId)
        {
            return new CommittedEventStream(eventSourceId);
        }

        /// <summary>
        /// Always returns this context's own running Version, whatever source is asked about.
        /// </summary>
        public EventSourceVersion GetLastCommittedVersion(System.Diagnostics.Tracing.EventSource eventSource, Guid eventSourceId)
        {
            return Version;
        }

        public EventSourceVersion Version { get; private set; }
        
        public void Raise(IEvent @event)
        {
            // The pre-increment gives the first event Id 1, the second Id 2, and so on.
            @event.Id = ++_eventCount;
            @event.EventSource = string.Empty;

            _uncommittedEvents.Append(@event);
            // Version moves on before it is written to the event, so the first event raised after
            // a reset gets the version that follows Zero.
            Version = Version.NextSequence();

            @event.Version = Version;
        }

        public ICommand Command { get; private set; }
        public IExecutionContext ExecutionContext { get; private set; }

    }

}
