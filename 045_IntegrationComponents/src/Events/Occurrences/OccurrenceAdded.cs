/*
 * Event published after an occurrence is created, carrying its identifiers, quantity and instance
 * names; the parameterless constructor hands an empty Guid to the Event base.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Framework.Events;

namespace Integration.Components.Events.Occurrences
{
    public class OccurrenceAdded : Event
    {
        public int OccurrenceId { get; set; }
        public int Quantity { get; set; }
        public int RoomId { get; set; }
        public int ArticleId { get; set; }
        public int SystemId { get; set; }
        public int EquipmentListId { get; set; }

        public IEnumerable<string> Instances { get; set; }

        public OccurrenceAdded() : base(Guid.Empty) {}
    }
}
