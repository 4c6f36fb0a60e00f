/*
 * Command event carrying a plain integer occurrence id.
 */
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class OccurrenceGuidsImported : ICommandEvent {
        public int OccurrenceId { get; set; }
    }
}
