/*
 * Command request holding modelled component id strings and a planned occurrence id wrapped in
 * Maybe, so the id may be absent.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;

namespace Integration.Import {
    public class LinkOccurrenceAsInModel : CommandRequest {
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public IEnumerable<string> ModelledComponentIds { get; set; }
    }
}
