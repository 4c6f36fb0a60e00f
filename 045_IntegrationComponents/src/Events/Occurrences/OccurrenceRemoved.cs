/*
 * Event naming the id of a deleted occurrence; built with an empty Guid.
 */
using System;
using Infrastructure.Framework.Events;

namespace Integration.Components.Events.Occurrences
{
    public class OccurrenceRemoved : Event
    {
        public int OccurrenceId { get; set; }
        public OccurrenceRemoved() : base(Guid.Empty) { }
    }
}
