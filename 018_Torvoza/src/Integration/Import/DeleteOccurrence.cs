/*
 * Command naming a planned occurrence by id, together with a text description of that occurrence.
 */
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;

namespace Integration.Import {
    public class DeleteOccurrence : ICommand {
        public PlannedOccurrenceId PlannedId { get; set; }
        public string PlannedOccurrenceDescription { get; set; }
    }
}
