/*
 * Receives the four occurrence events through IProcessEvents and takes no action on any of them.
 */
using Integration.Components.Events.Occurrences;
using Infrastructure.Framework.Events;

namespace Galtenix.Components
{
    public class OccurrenceSubscriber : IProcessEvents
    {
        public void Process(OccurrenceAdded added)
        {
        }

        public void Process(OccurrenceRemoved removed)
        {
        }

        public void Process(OccurrenceQuantityUpdatedToMatchModel quantityUpdated)
        {
        }

        public void Process(OccurrenceSynced synced)
        {
        }
    }
}
