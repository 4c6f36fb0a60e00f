/*
 * Command tying one planned occurrence id to a list of instance id strings.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class ImportOccurrenceGuids : ICommand {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public IEnumerable<string> InstanceIds { get; set; }
    }
}
