/*
 * Command event carrying a plain integer occurrence id, like OccurrenceGuidsImported.
 */
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class OccurrenceSynchronized : ICommandEvent {
        public int OccurrenceId { get; set; }
    }
}
