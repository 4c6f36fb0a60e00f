/*
 * Command tying a planned occurrence id to instance id strings, plus an IsNew flag.
 */
using System.Collections.Generic;
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;


namespace Integration.Import {
    public class LinkOccurrence : ICommand {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public IEnumerable<string> InstanceIds { get; set; }
        public bool IsNew { get; set; }
    }
}
