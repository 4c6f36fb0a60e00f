/*
 * Event recording the quantity an occurrence was set to so that it matches the model's instance
 * count.
 */
using System;
using Infrastructure.Framework.Events;

namespace Integration.Components.Events.Occurrences
{
    public class OccurrenceQuantityUpdatedToMatchModel : Event
    {
        public int OccurrenceId { get; set; }
        public int NewQuantity { get; set; }

        public OccurrenceQuantityUpdatedToMatchModel() : base(Guid.Empty) {}
    }
}
