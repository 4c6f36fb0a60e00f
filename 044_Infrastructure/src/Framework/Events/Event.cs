/*
 * Defines the shape of a domain event, the version that orders the events of one source, and the
 * streams that carry events before and after commit. An Event stamps its source id and UTC
 * occurrence time when created; the remaining fields are left for other code to set. An
 * UncommittedEventStream collects events in the order raised. It then copies command and
 * execution-context details onto every event it holds, before being handed to an
 * IUncommittedEventStreamCoordinator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Execution;

namespace Infrastructure.Framework.Events
{
    /// <summary>
    /// Something that happened; processed by the Process methods of <see cref="IProcessEvents"/> classes.
    /// </summary>
    public interface IEvent
    {
        long Id { get; set; }
        Guid EventSourceId { get; set; }
        string EventSource { get; set; }
        EventSourceVersion Version { get; set; }
        string CommandName { get; set; }
        string CausedBy { get; set; }
        string Origin { get; set; }
        DateTime Occurred { get; set; }
    }

    public abstract class Event : IEvent
    {
        protected Event(Guid eventSourceId)
        {
            EventSourceId = eventSourceId;
            // The time is taken in UTC at construction, not when the event is committed.
            Occurred = DateTime.UtcNow;
        }

        public long Id { get; set; }
        public Guid EventSourceId { get; set; }
        public string EventSource { get; set; }
        public EventSourceVersion Version { get; set; }
        public string CommandName { get; set; }
        public string CausedBy { get; set; }
        public string Origin { get; set; }
        public DateTime Occurred { get; set; }
    }

    /// <summary>
    /// Marks a class whose public Process(TEvent) methods process events.
    /// </summary>
    public interface IProcessEvents
    {
    }

    /// <summary>
    /// The version of an event source: commits, and the sequence of events within one commit.
    /// </summary>
    public struct EventSourceVersion : IComparable<EventSourceVersion>
    {
        /// <summary>
        /// Equal to default(EventSourceVersion), since both fields are zero then.
        /// </summary>
        public static readonly EventSourceVersion Zero = new EventSourceVersion(0, 0);

        public EventSourceVersion(int commit, int sequence)
        {
            Commit = commit;
            Sequence = sequence;
        }

        public int Commit { get; }
        public int Sequence { get; }

        /// <summary>
        /// Starts a new commit at sequence 0: 1.3 becomes 2.0, while NextSequence turns 1.3 into
        /// 1.4.
        /// </summary>
        public EventSourceVersion NextCommit() => new EventSourceVersion(Commit + 1, 0);
        public EventSourceVersion NextSequence() => new EventSourceVersion(Commit, Sequence + 1);

        /// <summary>
        /// Orders by commit and only then by sequence, so 2.0 sorts after 1.9.
        /// </summary>
        public int CompareTo(EventSourceVersion other) =>
            Commit != other.Commit ? Commit.CompareTo(other.Commit) : Sequence.CompareTo(other.Sequence);

        public override string ToString() => $"{Commit}.{Sequence}";
    }

    public abstract class EventStream : IEnumerable<IEvent>
    {
        /// <summary>
        /// Held in insertion order, and only subclasses add to it. Changing it while it is being
        /// enumerated makes the List enumerator throw.
        /// </summary>
        protected readonly List<IEvent> Events = new List<IEvent>();

        protected EventStream(Guid eventSourceId)
        {
            EventSourceId = eventSourceId;
        }

        public Guid EventSourceId { get; }
        public bool HasEvents => Events.Any();
        public int Count => Events.Count;

        public IEnumerator<IEvent> GetEnumerator() => Events.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CommittedEventStream : EventStream
    {
        public CommittedEventStream(Guid eventSourceId) : base(eventSourceId)
        {
        }
    }

    /// <summary>
    /// Events raised but not yet committed, in the order raised.
    /// </summary>
    public class UncommittedEventStream : EventStream
    {
        public UncommittedEventStream(Guid eventSourceId) : base(eventSourceId)
        {
        }

        public void Append(IEvent @event) => Events.Add(@event);

        /// <summary>
        /// Marks only events already appended, overwriting any earlier name with the command's
        /// short type name, without namespace. Events appended later stay unmarked.
        /// </summary>
        public void MarkEventsWithCommandDetails(ICommand command)
        {
            foreach (var e in Events)
            {
                e.CommandName = command.GetType().Name;
            }
        }

        /// <summary>
        /// Each null step in the chain gives null, so a missing context, principal or identity
        /// clears CausedBy and Origin instead of failing.
        /// </summary>
        public void ExpandExecutionContext(IExecutionContext executionContext)
        {
            foreach (var e in Events)
            {
                e.CausedBy = executionContext?.Principal?.Identity?.Name;
                e.Origin = executionContext?.System;
            }
        }
    }

    public interface IUncommittedEventStreamCoordinator
    {
        void Commit(UncommittedEventStream eventStream);
    }
}
