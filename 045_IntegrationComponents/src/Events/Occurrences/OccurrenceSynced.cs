/*
 * Event naming an occurrence whose model links were synced and the instance names it was synced
 * with.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Framework.Events;

namespace Integration.Components.Events.Occurrences
{
    public class OccurrenceSynced : Event
    {
        public int OccurrenceId { get; set; }

        public IEnumerable<string> Instances { get; set; }

        public OccurrenceSynced() : base(Guid.Empty) {}
    }
}
